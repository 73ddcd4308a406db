/*
 * Describes one form template file: its identity by Guid and Revision, its display name, location
 * and size. FileName is the last segment of Path.
 */
using System.IO;

namespace FormService.Models
{
    public class FormTemplate
    {
        public string Guid { get; set; }

        public int Revision { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string FileName => System.IO.Path.GetFileName(Path);

        public long FileSize { get; set; }
    }
}
