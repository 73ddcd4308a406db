/*
 * A printer entry that also holds the printers it groups.
 */
using System.Collections.Generic;

namespace FormService.Models
{
    public class GroupPrinter : Printer
    {
        public List<Printer> Printers { get; } = new List<Printer>();
    }
}
