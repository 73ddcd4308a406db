using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace FormService.Tests
{
    [Collection("FormService working directory")]
    public class TusUploadTests : FormServiceHost
    {
        private string FormViewerLog => Path.Combine(RunFolder, "FormViewer.log");

        private async Task<string> UploadWithTus(string fileName, string gdPrinterIds)
        {
            var body = Encoding.UTF8.GetBytes("<FormData />");
            // tus metadata is a comma-separated list of "key base64value" pairs. The gdprinterids
            // pair is left out entirely when no printer ids are given.
            var metadata = "filename " + Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName));
            if (gdPrinterIds != null)
            {
                metadata += ",gdprinterids " + Convert.ToBase64String(Encoding.UTF8.GetBytes(gdPrinterIds));
            }

            // The create request carries no body. Upload-Length is the 12 bytes of "<FormData />",
            // which the single PATCH below then sends from offset 0.
            var create = new HttpRequestMessage(HttpMethod.Post, "/files") { Content = new ByteArrayContent(new byte[0]) };
            create.Headers.Add("Tus-Resumable", "1.0.0");
            create.Headers.Add("Upload-Length", body.Length.ToString());
            create.Headers.Add("Upload-Metadata", metadata);
            var created = await Client.SendAsync(create);
            Assert.Equal(HttpStatusCode.Created, created.StatusCode);

            // The Location returned by the create step is used as is. Sending all 12 bytes at
            // offset 0 in one request completes the upload.
            var patch = new HttpRequestMessage(new HttpMethod("PATCH"), created.Headers.Location) { Content = new ByteArrayContent(body) };
            patch.Headers.Add("Tus-Resumable", "1.0.0");
            patch.Headers.Add("Upload-Offset", "0");
            patch.Content.Headers.ContentType = new MediaTypeHeaderValue("application/offset+octet-stream");
            var patched = await Client.SendAsync(patch);
            Assert.Equal(HttpStatusCode.NoContent, patched.StatusCode);

            // The upload id is the last segment of the Location path.
            return created.Headers.Location.ToString().Split('/').Last();
        }

        private async Task<string> ReadFormViewerLog()
        {
            // Polls up to 100 times 50 ms, about 5 seconds, because the FormViewer run may finish
            // after the PATCH has returned. If the log still does not exist, ReadAllText throws
            // and the test fails.
            for (var i = 0; i < 100 && !File.Exists(FormViewerLog); i++)
            {
                await Task.Delay(50);
            }
            return File.ReadAllText(FormViewerLog).Trim();
        }

        private void AssertSideFilesGone(string fileId)
        {
            // After handling, none of the three side files that the tus store writes beside the
            // upload may remain.
            Assert.All(new[] { ".metadata", ".uploadlength", ".expiration" }, suffix => Assert.False(File.Exists(UploadFolder + fileId + suffix)));
        }

        [Theory]
        [InlineData("2")]
        [InlineData("2,5")]
        public async Task FormWithPrinterIds_IsRestoredAndPrintedAndItsSideFilesAreGone(string gdPrinterIds)
        {
            var fileId = await UploadWithTus("admission.gdf", gdPrinterIds);

            // Printer ids pass through unchanged, "2" or "2,5", with action=print. The form must
            // also be back under its metadata name with its bytes intact, and the id-named file
            // must be gone.
            Assert.Equal($"path={UploadFolder}admission.gdf action=print gd_printer_ids={gdPrinterIds} delete_file=true", await ReadFormViewerLog());
            Assert.Equal("<FormData />", File.ReadAllText(UploadFolder + "admission.gdf"));
            Assert.False(File.Exists(UploadFolder + fileId));
            AssertSideFilesGone(fileId);
        }

        [Fact]
        public async Task FormWithoutPrinterIds_IsSavedToTheDatabase()
        {
            await UploadWithTus("discharge.gdf", null);

            // Without printer ids the action becomes save_to_database_from_file, and no
            // gd_printer_ids argument appears.
            Assert.Equal($"path={UploadFolder}discharge.gdf action=save_to_database_from_file delete_file=true", await ReadFormViewerLog());
        }

        [Fact]
        public async Task FileNameThatIsNotPlain_IsNotRestored()
        {
            // A name containing "../" is neither restored inside the upload folder nor written one
            // level up into the run folder, yet the side files are still cleaned up.
            var fileId = await UploadWithTus("../escape.gdf", "2");

            // Absence of the log cannot be polled for, so the test waits a fixed 300 ms before
            // checking that FormViewer never ran.
            await Task.Delay(300);
            Assert.False(File.Exists(FormViewerLog));
            Assert.False(File.Exists(Path.Combine(RunFolder, "escape.gdf")));
            AssertSideFilesGone(fileId);
        }

        [Fact]
        public async Task FileThatIsNotAForm_IsNotHandedToTheFormViewer()
        {
            // A .txt upload must not reach FormViewer, even though it carries no printer ids.
            await UploadWithTus("notes.txt", null);

            await Task.Delay(300);
            Assert.False(File.Exists(FormViewerLog));
        }
    }
}
