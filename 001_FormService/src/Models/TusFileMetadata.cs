/*
 * Decoded upload metadata: the original file name and GdPrinterIds.
 */
using System.Collections.Generic;

namespace FormService.Models
{
    public class TusFileMetadata
    {
        public string Filename { get; set; }

        public List<int> GdPrinterIds { get; set; }
    }
}
