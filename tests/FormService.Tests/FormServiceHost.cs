using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using FormService.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;

namespace FormService.Tests
{
    /// <summary>
    /// Runs the real Startup in a temporary working directory that holds the host stand-ins of
    /// stubs/ under the code's own paths, as stubs/run-formservice lays them out. Upload:Folder is
    /// set without a trailing separator.
    /// </summary>
    public abstract class FormServiceHost : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly TestServer _server;

        /// <summary>
        /// A new GUID per instance gives every test its own empty folder, because xUnit builds a
        /// new test-class instance for each test.
        /// </summary>
        protected string RunFolder { get; } = Path.Combine(Path.GetTempPath(), "formservice-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The trailing "/" lets tests build paths by plain concatenation, such as UploadFolder +
        /// "raw.txt". It also matches the path form the FormViewer log line is expected to contain,
        /// while the configured Upload:Folder has no trailing separator.
        /// </summary>
        protected string UploadFolder => Path.Combine(RunFolder, "upload") + "/";

        protected HttpClient Client { get; }

        protected FormServiceHost()
        {
            var stubs = FindStubs();
            Directory.CreateDirectory(UploadFolder);
            // Each link goes under RunFolder at the path the service constant names. Tests read
            // these constants relative to the working directory, as with CP_TEMPLATE_DIRECTORY +
            // "/admission_r2.gdt", so the links are found once the directory is switched below.
            File.CreateSymbolicLink(Path.Combine(RunFolder, PrinterService.CP_CONFIG_XML_PATH), Path.Combine(stubs, "host", "CPConfig.xml"));
            File.CreateSymbolicLink(Path.Combine(RunFolder, FormTemplateService.CP_TEMPLATE_DIRECTORY), Path.Combine(stubs, "host", "Form"));
            File.CreateSymbolicLink(Path.Combine(RunFolder, FormViewerService.FORM_VIEWER_PATH), Path.Combine(stubs, "FormViewer"));
            // This must come after the links are made and before TestServer is built, because
            // Startup runs inside the TestServer constructor and already resolves paths against
            // the current directory.
            Directory.SetCurrentDirectory(RunFolder);

            _server = new TestServer(new WebHostBuilder()
                .ConfigureAppConfiguration(config => config.AddInMemoryCollection(new Dictionary<string, string> { ["Upload:Folder"] = Path.Combine(RunFolder, "upload") }))
                .UseStartup<Startup>());
            Client = _server.CreateClient();
        }

        private static string FindStubs()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries' folder to the first ancestor that holds stubs/host.
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs", "host")))
            {
                directory = directory.Parent;
            }
            return Path.Combine(directory.FullName, "stubs");
        }

        /// <summary>
        /// The server is stopped first. The previous working directory is restored before RunFolder
        /// is deleted, so the process is no longer sitting in the folder being removed.
        /// </summary>
        public void Dispose()
        {
            _server.Dispose();
            Directory.SetCurrentDirectory(_previousDirectory);
            Directory.Delete(RunFolder, true);
        }
    }
}
