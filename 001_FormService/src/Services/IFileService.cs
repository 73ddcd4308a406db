/*
 * File system operations that the form services depend on, so that they can be given another
 * implementation. FileService implements them over System.IO.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FormService.Models;

namespace FormService.Services
{
    public interface IFileService
    {
        bool FileExists(string filePath);

        IEnumerable<string> GetFilePaths(string directory, string searchPattern);

        Stream GetStream(string filePath);

        Task<FileResult> WriteStreamToFile(Stream stream, string filePath);

        /// <summary>
        /// The boundary comes from the request's Content-Type. The folder receives each file part
        /// under its own file name.
        /// </summary>
        Task<FileResult> WriteMultipartStreamToFile(string boundary, Stream stream, string folder);

        bool Rename(string sourceFilePath, string targetFilePath);

        void Delete(string filePath);
    }
}
