/*
 * Builds the list of printers usable for forms from a fixed XML configuration file, reading
 * printer and group elements under cp_config/printer_cfg. Plain printers are loaded first so that
 * groups can resolve their printer_id children against them. Every entry with position -1 is then
 * removed, and the rest are sorted by position. The result mixes Printer and GroupPrinter objects.
 * A missing file gives an empty list, and a load or parse error is logged and the list is returned
 * as filled so far.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using FormService.Models;
using NLog;

namespace FormService.Services
{
    public class PrinterService : IPrinterService
    {
        public const string CP_CONFIG_XML_PATH = @"C:\CAREpoint\CPConfig.xml";

        private readonly IFileService _fileService;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public PrinterService(IFileService fileService)
        {
            _fileService = fileService;
        }

        public List<Printer> GetPrinters()
        {
            _logger.Info("Getting a list of GD printers...");

            var printers = new List<Printer>();

            if (!_fileService.FileExists(CP_CONFIG_XML_PATH))
            {
                _logger.Error($"{CP_CONFIG_XML_PATH} does not exist!");
                return printers;
            }

            using (var stream = _fileService.GetStream(CP_CONFIG_XML_PATH))
            {
                try
                {
                    var xmlDocument = XDocument.Load(stream);
                    LoadPrinters(xmlDocument, printers);
                    LoadGroupPrinters(xmlDocument, printers);
                    // Removal comes after the groups are built, so a printer with pos -1 can still
                    // be a group member without being listed by itself.
                    RemoveGroupOnlyPrinters(printers);
                    // OrderBy is stable, so entries with equal positions keep their configuration
                    // order, with plain printers before groups.
                    printers = printers.OrderBy(p => p.Position).ToList();
                    return printers;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error getting printer list!");
                    return printers;
                }
            }
        }

        private void LoadPrinters(XDocument xmlDocument, List<Printer> printers)
        {
            var printersElement = xmlDocument.Element("cp_config").Element("printer_cfg").Elements("printer");
            foreach (var printerElement in printersElement)
            {
                var printer = ElementToPrinter(printerElement);
                if (printer != null)
                {
                    printers.Add(printer);
                }
            }
        }

        private void LoadGroupPrinters(XDocument xmlDocument, List<Printer> printers)
        {
            var groupsElement = xmlDocument.Element("cp_config").Element("printer_cfg").Elements("group");
            foreach (var groupElement in groupsElement)
            {
                // The list grows as groups are added, so a later group can also include an earlier
                // group by its id.
                var groupPrinter = ElementToGroupPrinter(groupElement, printers);
                if (groupPrinter != null)
                {
                    printers.Add(groupPrinter);
                }
            }
        }

        private void RemoveGroupOnlyPrinters(List<Printer> printers)
        {
            printers.RemoveAll(p => p.Position == -1);
        }

        private GroupPrinter ElementToGroupPrinter(XElement groupElement, List<Printer> printers)
        {
            var printer = ElementToPrinter(groupElement);
            if (printer == null)
            {
                return null;
            }

            GroupPrinter groupPrinter = new GroupPrinter
            {
                Id = printer.Id,
                Type = printer.Type,
                DisplayName = printer.DisplayName,
                Position = printer.Position
            };

            var printersIdsElement = groupElement.Elements("printer_id");
            foreach (var printerIdElement in printersIdsElement)
            {
                var printerId = printerIdElement.Value;
                // Ids that match no loaded printer, including printers rejected for an invalid
                // type, are skipped silently; Find takes the first entry with that id.
                var groupedPrinter = printers.Find(p => p.Id == printerId);
                if (groupedPrinter != null)
                {
                    groupPrinter.Printers.Add(groupedPrinter);
                }
            }

            // A group none of whose ids resolve is dropped entirely.
            if (groupPrinter.Printers.Count == 0)
            {
                return null;
            }

            return groupPrinter;
        }

        private Printer ElementToPrinter(XElement printerElement)
        {
            string id = printerElement.Element("id")?.Value;
            string displayName = printerElement.Element("label")?.Value ?? "";
            string type = printerElement.Element("type")?.Value;
            // A missing or non-numeric pos leaves position at 0, so such a printer stays listed
            // and sorts before any positive position.
            int.TryParse(printerElement.Element("pos")?.Value, out var position);

            // Elements without an id, or whose type is not on the accepted list, yield null and
            // are left out.
            if (string.IsNullOrEmpty(id) || !IsValidFormPrinter(type))
            {
                return null;
            }

            return new Printer() { Id = id, DisplayName = displayName, Type = type, Position = position };
        }

        /// <summary>
        /// Only the first six type strings are accepted. The types in the second group, and any
        /// other or missing type, return false.
        /// </summary>
        private bool IsValidFormPrinter(string type)
        {
            switch (type)
            {
                case "ENET_PRINTER":
                case "WINDOWS_PRINTER":
                case "GD_PDF_PRINTER":
                case "GD_EMAIL_PRINTER":
                case "GD_FAX_PRINTER":
                case "GROUP_PRINTER":
                    return true;
                case "MUSE_PRINTER":
                case "UNKNOWN_PRINTER":
                case "GD_XML_PRINTER":
                case "GD_TLM_PRINTER":
                case "GD_STRIP_CHART_PRINTER":
                default:
                    return false;
            }
        }
    }
}
