/*
 * Reads an upload's .metadata file and decodes it into a TusFileMetadata. The content is a
 * comma-separated list of entries, each a key, a space and a base64 value. Only the filename and
 * gdprinterids keys are read, and both values are decoded as UTF-8. GetMetadata returns null when
 * the file cannot be read or the file name is missing or empty. A missing or bad printer-id entry
 * only yields an empty list.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using FormService.Models;
using NLog;

namespace FormService.Services
{
    public class MetadataService : IMetadataService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IFileService _fileService;

        public MetadataService(IFileService fileService)
        {
            _fileService = fileService;
        }

        public TusFileMetadata GetMetadata(string metadataFilePath)
        {
            try
            {
                using (var reader = new StreamReader(_fileService.GetStream(metadataFilePath)))
                {
                    ParseMetadata(reader.ReadToEnd(), out var gdPrinterIds, out var fileName);

                    if (string.IsNullOrEmpty(fileName))
                    {
                        return null;
                    }

                    return new TusFileMetadata { GdPrinterIds = gdPrinterIds, Filename = fileName };
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error getting metadata (metadataFilePath: {metadataFilePath})!");
                return null;
            }
        }

        private static void ParseMetadata(string fileContent, out List<int> gdPrinterIds, out string fileName)
        {
            var metadata = fileContent.Split(',');

            string base64GdPrinterIds = null;
            string base64Filename = null;

            foreach (var entry in metadata)
            {
                if (entry.StartsWith("gdprinterids "))
                {
                    // If a key appears more than once, the last entry wins.
                    base64GdPrinterIds = entry.Replace("gdprinterids ", "");
                }
                else if (entry.StartsWith("filename "))
                {
                    base64Filename = entry.Replace("filename ", "");
                }
            }

            gdPrinterIds = GetGdPrinterIds(base64GdPrinterIds);

            // A missing filename entry leaves null here, so FromBase64String throws and the catch
            // in GetMetadata returns null.
            fileName = Encoding.UTF8.GetString(Convert.FromBase64String(base64Filename));
        }

        private static List<int> GetGdPrinterIds(string base64GdPrinterIds)
        {
            var gdPrinterIds = new List<int>();

            try
            {
                // The decoded text is itself comma-separated, and entries that are not integers
                // are dropped: 1,x,3 gives [1, 3].
                foreach (var value in Encoding.UTF8.GetString(Convert.FromBase64String(base64GdPrinterIds)).Split(','))
                {
                    if (int.TryParse(value, out var id))
                    {
                        gdPrinterIds.Add(id);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error getting GdPrinterIds from base64 string ({base64GdPrinterIds})!");
            }

            return gdPrinterIds;
        }
    }
}
