using System.Threading.Tasks;
using FormService.Services;
using Microsoft.AspNetCore.Mvc;

namespace FormService.Controllers
{
    [Route("api/files")]
    public class FilesController : Controller
    {
        private readonly IFileUploadService _fileUploadService;

        public FilesController(IFileUploadService fileUploadService)
        {
            _fileUploadService = fileUploadService;
        }

        // The file name is read from the query by hand: binding a parameter would read a
        // multipart body as a form before SaveFile gets it.
        [HttpPost]
        public async Task<IActionResult> Post()
        {
            var result = await _fileUploadService.SaveFile(Request.Query["fileName"], Request.ContentType, Request.Body);
            return StatusCode(result.StatusCode, result.Message);
        }
    }
}
