/*
 * Hands .gdf form files to an external viewer executable at a fixed path, which saves them to a
 * database and optionally prints them. Both public methods first check three things: the file
 * exists, it has the .gdf extension (ignoring case), and its path contains no double quote. If the
 * checks pass, they build a command line and start the process without waiting for it; otherwise
 * they only log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FormService.Models;
using NLog;

namespace FormService.Services
{
    public class FormViewerService : IFormViewerService
    {
        public const string FORM_VIEWER_PATH = @"C:\Program Files (x86)\BraneZa\Forms\Viewer\FormViewer.exe";

        private readonly IFileService _fileService;
        private readonly IProcessService _processService;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public FormViewerService(IFileService fileService, IProcessService processService)
        {
            _fileService = fileService;
            _processService = processService;
        }

        public void SaveFormToDatabase(string formFilePath)
        {
            if (ValidFormFileExists(formFilePath))
            {
                // The path is wrapped in double quotes so that spaces stay within one argument,
                // which is why ValidFormFileExists rejects paths containing a quote character.
                var cmdArgs = $"\"path={formFilePath}\" action=save_to_database_from_file delete_file=true"; // Matches FormViewer syntax.
                _logger.Info($"Saving form to database (cmdArgs: {cmdArgs}).");
                _processService.StartProcess(FORM_VIEWER_PATH, cmdArgs);
            }
            else
            {
                _logger.Info($"Cannot save form to database because valid form file does not exist ({formFilePath})!");
            }
        }

        public void PrintAndSaveFormToDatabase(string formFilePath, IEnumerable<int> gdPrinterIds)
        {
            if (ValidFormFileExists(formFilePath))
            {
                var cmdArgs = $"\"path={formFilePath}\" action=print gd_printer_ids={ListToString(gdPrinterIds)} delete_file=true"; // Matches FormViewer syntax.
                _logger.Info($"Printing and saving form to database (cmdArgs: {cmdArgs}).");
                _processService.StartProcess(FORM_VIEWER_PATH, cmdArgs);
            }
            else
            {
                _logger.Info($"Cannot print and save form to database because valid form file does not exist ({formFilePath})!");
            }
        }

        private bool ValidFormFileExists(string formFilePath)
        {
            // The checks run in order, so the extension and quote tests are reached only for an
            // existing file.
            return _fileService.FileExists(formFilePath) && IsFormFile(formFilePath) && formFilePath.IndexOf('"') < 0;
        }

        private static bool IsFormFile(string formFilePath)
        {
            return string.Compare(Path.GetExtension(formFilePath), ".gdf", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Joins the ids with commas: [3, 7] gives 3,7, and an empty list gives an empty string.
        /// </summary>
        private string ListToString(IEnumerable<int> list)
        {
            var listString = "";
            foreach (var entry in list)
            {
                listString += $"{entry},";
            }
            return listString.TrimEnd(',');
        }
    }
}
