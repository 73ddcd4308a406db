/*
 * Finishes an upload identified by a file id in the folder named by Upload:Folder. ProcessFileId
 * expects the uploaded data file and a matching .metadata file, and reads the metadata. It renames
 * the data file to the original file name in the same folder. It then asks the form viewer to save
 * the form, or to print and save it when printer ids were supplied. Whatever happens along the
 * way, the data file and its .metadata, .expiration and .uploadlength companions are deleted
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using FormService.Models;
using NLog;

namespace FormService.Services
{
    public class TusService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IConfiguration _configuration;
        private readonly IFormViewerService _formViewerService;
        private readonly IFileService _fileService;
        private readonly IMetadataService _metadataService;

        public TusService(IConfiguration configuration, IFormViewerService formViewerService, IFileService fileService, IMetadataService metadataService)
        {
            _configuration = configuration;
            _formViewerService = formViewerService;
            _fileService = fileService;
            _metadataService = metadataService;
        }

        public void ProcessFileId(string fileId)
        {
            var fileIdPath = FileIdToPath(fileId);

            if (RequiredFilesExist(fileIdPath))
            {
                var metadata = GetMetadata($"{fileIdPath}.metadata");

                if (metadata != null)
                {
                    // A null path, from a rejected name or a failed rename, skips processing but
                    // still falls through to the cleanup below.
                    var formFilePath = RestoreFormFile(metadata.Filename, fileIdPath);

                    if (formFilePath != null)
                    {
                        ProcessFormFile(fileIdPath, metadata, formFilePath);
                    }
                }
            }

            // Cleanup runs on every path. After a successful rename, the form file lives under its
            // new name and is not touched here.
            DeleteUploadedFiles(fileIdPath);
        }

        private string RestoreFormFile(string formFileName, string fileIdPath)
        {
            if (!IsPlainFileName(formFileName))
            {
                _logger.Info($"Cannot restore form file because file name is not a plain file name ({formFileName})!");
                return null;
            }

            var targetFilePath = Path.Combine(GetUploadFolder(), formFileName);
            if (_fileService.Rename(fileIdPath, targetFilePath))
            {
                return targetFilePath;
            }
            return null;
        }

        private void ProcessFormFile(string fileIdPath, TusFileMetadata metadata, string formFilePath)
        {
            // MetadataService always fills GdPrinterIds with a list, empty when no ids decode, and
            // an empty list means save without printing.
            if (metadata.GdPrinterIds.Any())
            {
                _formViewerService.PrintAndSaveFormToDatabase(formFilePath, metadata.GdPrinterIds);
            }
            else
            {
                _formViewerService.SaveFormToDatabase(formFilePath);
            }
        }

        private void DeleteUploadedFiles(string fileIdPath)
        {
            _fileService.Delete(fileIdPath);
            _fileService.Delete($"{fileIdPath}.metadata");
            _fileService.Delete($"{fileIdPath}.expiration");
			_fileService.Delete($"{fileIdPath}.uploadlength");
        }

        private bool RequiredFilesExist(string fileIdPath)
        {
            return _fileService.FileExists(fileIdPath) && _fileService.FileExists($"{fileIdPath}.metadata");
        }

        private string FileIdToPath(string fileId)
        {
            var uploadFolder = GetUploadFolder();
            try
            {
                // A null id combines to the upload folder itself. If Combine throws, for example
                // when the folder setting is missing, an empty path is returned.
                return Path.Combine(uploadFolder, fileId ?? "");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error converting fileId to path (uploadFolder: {uploadFolder}; fileId: {fileId})!");
                return "";
            }
        }

        private TusFileMetadata GetMetadata(string filePath)
        {
            return _metadataService.GetMetadata(filePath);
        }

        private string GetUploadFolder()
        {
            return _configuration["Upload:Folder"];
        }

        private static bool IsPlainFileName(string fileName)
        {
            try
            {
                // The name must be a single path segment: a.gdf passes, while ../a.gdf or C:a.gdf
                // fail the separator and colon checks. The Path.GetFileName comparison rejects
                // anything with a directory part.
                return !string.IsNullOrEmpty(fileName)
                    && fileName != "."
                    && fileName != ".."
                    && fileName.IndexOfAny(new[] { '/', '\\', ':' }) < 0
                    && fileName == Path.GetFileName(fileName);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error checking file name ({fileName})!");
                return false;
            }
        }
    }
}
