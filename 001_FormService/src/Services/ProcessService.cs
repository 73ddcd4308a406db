/*
 * Starts an executable with the given arguments through Process.Start and returns without waiting
 * for it to exit.
 */
using System.Diagnostics;

namespace FormService.Services
{
    public class ProcessService : IProcessService
    {
        public void StartProcess(string executablePath, string arguments)
        {
            Process.Start(new ProcessStartInfo { FileName = executablePath, Arguments = arguments });
        }
    }
}
