/*
 * Contract for launching an executable with an argument string.
 */
namespace FormService.Services
{
    public interface IProcessService
    {
        void StartProcess(string executablePath, string arguments);
    }
}
