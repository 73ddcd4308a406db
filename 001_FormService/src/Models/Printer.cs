/*
 * One configured printer with its id, label, type and sort position.
 */
using System;

namespace FormService.Models
{
    public class Printer
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string Type { get; set; }

        public int Position { get; set; }
    }
}
