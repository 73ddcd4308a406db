/*
 * Contract for having a form file saved, or printed and saved, by the viewer.
 */
using System.Collections.Generic;

namespace FormService.Services
{
    public interface IFormViewerService
    {
        void SaveFormToDatabase(string formFilePath);

        void PrintAndSaveFormToDatabase(string formFilePath, IEnumerable<int> gdPrinterIds);
    }
}
