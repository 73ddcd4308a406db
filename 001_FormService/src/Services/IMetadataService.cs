/*
 * Contract for reading upload metadata from a file path.
 */
using FormService.Models;

namespace FormService.Services
{
    public interface IMetadataService
    {
        TusFileMetadata GetMetadata(string metadataFilePath);
    }
}
