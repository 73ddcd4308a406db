/*
 * Contract for storing an uploaded request body and reporting the outcome as a FileResult.
 */
using System.IO;
using System.Threading.Tasks;
using FormService.Models;

namespace FormService.Services
{
    public interface IFileUploadService
    {
        Task<FileResult> SaveFile(string fileName, string contentType, Stream requestBodyStream);
    }
}
