/*
 * Streams one stored form template, addressed by guid and an optional revision, to the caller as
 * raw bytes, or returns 404 when the template service finds nothing.
 */
using FormService.Services;
using Microsoft.AspNetCore.Mvc;

namespace FormService.Controllers
{
    [Route("api/templates")]
    public class TemplatesController : Controller
    {
        private readonly IFormTemplateService _formTemplateService;

        public TemplatesController(IFormTemplateService formTemplateService)
        {
            _formTemplateService = formTemplateService;
        }

        [HttpGet("{guid}")]
        public IActionResult Get(string guid, [FromQuery] int? revision)
        {
            // A missing revision query parameter binds to null and is passed on unchanged; a value
            // that is not an integer also binds to null.
            var stream = _formTemplateService.GetTemplateStream(guid, revision);
            if (stream == null)
            {
                return NotFound();
            }

            // The FileStreamResult disposes the stream once it has been written to the response.
            return File(stream, "application/octet-stream");
        }
    }
}
