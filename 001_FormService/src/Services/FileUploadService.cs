/*
 * Stores an uploaded request body in the folder named by the Upload:Folder configuration key,
 * leaving the actual writing to IFileService. SaveFile picks the route from the Content-Type.
 * Without a multipart boundary, the whole body goes to one file named by the caller. With a
 * boundary, the body goes to the multipart writer, which gets only the folder. Failures while
 * building the path or reading the boundary are logged and become an empty path or a null boundary
 * rather than exceptions.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using FormService.Models;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Net.Http.Headers;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using NLog;

namespace FormService.Services
{
    public class FileUploadService : IFileUploadService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IFileService _fileService;
        private readonly IConfiguration _configuration;

        public FileUploadService(IFileService fileService, IConfiguration configuration)
        {
            _fileService = fileService;
            _configuration = configuration;
        }

        public async Task<FileResult> SaveFile(string fileName, string contentType, Stream requestBodyStream)
        {
            // An empty or null name is rejected before any stream is read, giving a failed
            // FileResult whose status is 400.
            if (string.IsNullOrEmpty(fileName))
            {
                return new FileResult(false, "FileName cannot be null or empty!", fileName);
            }

            var boundary = GetBoundary(contentType);

            if (string.IsNullOrEmpty(boundary))
            {
                _logger.Info($"Writing stream to file ({fileName}).");
                return await _fileService.WriteStreamToFile(requestBodyStream, GetUploadFilePath(fileName));
            }

            _logger.Info($"Writing multipart stream to file ({fileName}).");
            return await _fileService.WriteMultipartStreamToFile(boundary, requestBodyStream, GetUploadFolder());
        }

        private string GetUploadFilePath(string fileName)
        {
            var uploadFolder = GetUploadFolder();
            try
            {
                return Path.Combine(uploadFolder, fileName ?? "");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error converting fileId to path (uploadFolder: {uploadFolder}; fileName: {fileName})!");
                return "";
            }
        }

        private string GetUploadFolder()
        {
            return _configuration["Upload:Folder"];
        }

        private string GetBoundary(string contentType)
        {
            try
            {
                // Only a space-separated token that starts with boundary= is used. For example,
                // multipart/form-data; boundary="abc" gives abc once the quotes are removed. A
                // type without such a token yields no boundary, and the body is written as a
                // single stream.
                var boundary = contentType?.Split(' ')?.FirstOrDefault(entry => entry.StartsWith("boundary="))?.Substring("boundary=".Length);
                return HeaderUtilities.RemoveQuotes(boundary).ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error getting boundary (contentType: {contentType})!");
            }

            return null;
        }
    }
}
