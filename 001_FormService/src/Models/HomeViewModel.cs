/*
 * Data for the home view: the available form templates and printers.
 */
using System.Collections.Generic;

namespace FormService.Models
{
    public class HomeViewModel
    {
        public IEnumerable<FormTemplate> FormTemplates { get; set; }

        public IEnumerable<Printer> Printers { get; set; }
    }
}
