/*
 * Contract for listing the printers available for forms.
 */
using System.Collections.Generic;
using FormService.Models;

namespace FormService.Services
{
    public interface IPrinterService
    {
        List<Printer> GetPrinters();
    }
}
