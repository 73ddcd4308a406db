/*
 * Finds form templates by scanning a fixed directory for *.gdt files and reading the Guid,
 * Revision and Name attributes of the first Template element in each file's XML. GetTemplates
 * builds the full list and keeps only the highest revision per guid. GetTemplateStream calls
 * GetTemplates on every lookup, so each lookup rescans and reparses the directory. A file that
 * cannot be read or parsed is logged and skipped instead of failing the whole list.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using FormService.Models;
using NLog;

namespace FormService.Services
{
    public class FormTemplateService : IFormTemplateService
    {
        public const string CP_TEMPLATE_DIRECTORY = @"C:\CAREpoint\Form\";

        private readonly IFileService _fileService;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public FormTemplateService(IFileService fileService)
        {
            _fileService = fileService;
        }

        public List<FormTemplate> GetTemplates()
        {
            _logger.Info("Getting a list of form templates...");

            var templates = new List<FormTemplate>();

            try
            {
                var filePaths = _fileService.GetFilePaths(CP_TEMPLATE_DIRECTORY, "*.gdt");
                foreach (var filePath in filePaths)
                {
                    FormTemplate template;
                    try
                    {
                        template = FilePathToFormTemplate(filePath);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, $"Error getting form template from file ({filePath})!");
                        continue;
                    }
                    if (template != null)
                    {
                        templates.Add(template);
                    }
                }

                // Include only the latest revision per guid.
                templates = templates.GroupBy(ft => new { ft.Guid })
                    .Select(g => g.OrderByDescending(ft => ft.Revision).First())
                    .ToList();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error getting form templates!");
            }

            return templates;
        }

        private FormTemplate FilePathToFormTemplate(string templateFilePath)
        {
            // FileSize is the stream's Length, read after parsing, so the stream must still be
            // open. The XmlReader in StreamToFormTemplate does not close its input under default
            // settings.
            using (var stream = _fileService.GetStream(templateFilePath))
            {
                var template = StreamToFormTemplate(stream);
                if (template == null)
                {
                    return null;
                }

                template.Path = templateFilePath;
                template.FileSize = stream.Length;

                return template;
            }
        }

        private FormTemplate StreamToFormTemplate(Stream stream)
        {
            try
            {
                using (var reader = XmlReader.Create(stream))
                {
                    // Scanning stops at the first Template element, so later ones are ignored. A
                    // document without one yields null.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Template")
                        {
                            return TemplateElementToFormTemplate(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error getting form template from stream!");
            }

            return null;
        }

        private static FormTemplate TemplateElementToFormTemplate(XmlReader reader)
        {
            // A missing Guid or Revision attribute, or a non-numeric revision, throws here.
            // StreamToFormTemplate catches it, logs it and returns null. Braces are stripped, so
            // {ABC} becomes ABC.
            var guid = reader.GetAttribute("Guid").TrimStart('{').TrimEnd('}');
            var revision = int.Parse(reader.GetAttribute("Revision"));
            var name = reader.GetAttribute("Name") ?? "";

            // A Guid made only of braces, such as {}, trims to empty and the file is skipped.
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }

            return new FormTemplate { Guid = guid, Revision = revision, Name = name };
        }

        public Stream GetTemplateStream(string guid, int? revision)
        {
            // The caller's guid is trimmed the same way as stored guids, so {ABC} and ABC match;
            // the comparison is case-sensitive.
            guid = guid.TrimStart('{').TrimEnd('}');
            FormTemplate template;
            // GetTemplates keeps one revision per guid, so with revisions 1 and 2 on disk a
            // request for revision 1 returns null. Without a revision, the latest one is used.
            if (revision.HasValue)
            {
                template = GetTemplates().FirstOrDefault(t => t.Guid == guid && t.Revision == revision);
            }
            else
            {
                template = GetTemplates().FirstOrDefault(t => t.Guid == guid);
            }

            if (template == null)
            {
                return null;
            }

            _logger.Info($"Template path is: {template.Path})");

            return _fileService.GetStream(template.Path);
        }
    }
}
