/*
 * Serves the page at the root path, since Startup's default route points to Home and GdHome. The
 * page lists the form templates and the printers, both read from the singleton services on every
 * request.
 */
using FormService.Models;
using FormService.Services;
using Microsoft.AspNetCore.Mvc;

namespace FormService.Controllers
{
    public class HomeController : Controller
    {
        private readonly IFormTemplateService _formTemplateService;
        private readonly IPrinterService _printerService;

        public HomeController(IFormTemplateService formTemplateService, IPrinterService printerService)
        {
            _formTemplateService = formTemplateService;
            _printerService = printerService;
        }

        public IActionResult GdHome()
        {
            // The view model is built fresh on each request, so templates and printers added since
            // the last request show up without a restart.
            return View(new HomeViewModel
            {
                FormTemplates = _formTemplateService.GetTemplates(),
                Printers = _printerService.GetPrinters()
            });
        }
    }
}
