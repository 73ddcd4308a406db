/*
 * Wraps System.IO file operations for the other services behind IFileService. The writing methods
 * catch every exception, log it and return a FileResult that holds a success flag, a message and a
 * path. Rename reports failure as false, and Delete only logs it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FormService.Models;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using NLog;

namespace FormService.Services
{
    public class FileService : IFileService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public IEnumerable<string> GetFilePaths(string directory, string searchPattern)
        {
            return Directory.GetFiles(directory, searchPattern);
        }

        public Stream GetStream(string filePath)
        {
            // The caller owns the returned stream and must dispose it; a missing file throws here,
            // so callers check FileExists first.
            return File.OpenRead(filePath);
        }

        public async Task<FileResult> WriteStreamToFile(Stream stream, string filePath)
        {
            try
            {
                // File.Create truncates an existing file, so writing to an existing path replaces
                // its contents. The using block closes the file before the result is returned.
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                }
                return new FileResult(true, "File saved.", filePath);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error writing stream to file ({filePath})!");
                // The exception message becomes the result message, and FileResult carries it to
                // the caller, for example the upload service.
                return new FileResult(false, ex.Message, filePath);
            }
        }

        public async Task<FileResult> WriteMultipartStreamToFile(string boundary, Stream stream, string folder)
        {
            string filePath = null;
            try
            {
                var reader = new MultipartReader(boundary, stream);
                // ReadNextSectionAsync returns null after the closing boundary, which ends the
                // loop.
                for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
                {
                    // Sections that are not files, such as plain form fields or parts with an
                    // unparseable Content-Disposition, are skipped without being read.
                    if (!ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var disposition) || !disposition.IsFileDisposition())
                    {
                        continue;
                    }

                    // Only the last path segment of the client-supplied name is kept. For example,
                    // filename="sub/report.pdf" is unquoted to sub/report.pdf and reduced to
                    // report.pdf, so the file is written as folder/report.pdf.
                    var fileName = Path.GetFileName(HeaderUtilities.RemoveQuotes(disposition.FileName).ToString());
                    filePath = Path.Combine(folder, fileName);
                    var result = await WriteStreamToFile(section.Body, filePath);
                    if (!result.Success)
                    {
                        // The first section that fails stops the loop, and any later file sections
                        // are never read.
                        return result;
                    }
                }

                // With several file sections, each one is written, but only the last path is
                // reported. A body with no file section returns failure with a null path.
                return filePath == null
                    ? new FileResult(false, "No file in multipart body!", null)
                    : new FileResult(true, "File saved.", filePath);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error writing multipart stream to folder ({folder})!");
                return new FileResult(false, ex.Message, filePath);
            }
        }

        public bool Rename(string sourceFilePath, string targetFilePath)
        {
            try
            {
                // File.Move throws when the target already exists, so an existing target gives
                // false and no file is overwritten.
                File.Move(sourceFilePath, targetFilePath);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error renaming {sourceFilePath} to {targetFilePath}!");
                return false;
            }
        }

        public void Delete(string filePath)
        {
            try
            {
                // File.Delete does not throw for a missing file, so this logs only real failures
                // such as access errors.
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error deleting {filePath}!");
            }
        }
    }
}
