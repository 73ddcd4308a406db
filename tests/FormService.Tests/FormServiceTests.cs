/*
 * Sends requests through the in-memory client to FormService's home page, template download and
 * plain file upload, and checks each answer against the stub host files linked into the run
 * folder. Each test gets its own run folder from FormServiceHost.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using FormService.Services;
using Xunit;

namespace FormService.Tests
{
    /// <summary>
    /// This class shares a collection name with TusUploadTests, so xUnit runs the two classes one
    /// after the other. Both change the process working directory.
    /// </summary>
    [Collection("FormService working directory")]
    public class FormServiceTests : FormServiceHost
    {
        /// <summary>
        /// The tests expect this GUID to resolve to the Admission template, whose latest revision
        /// is the file admission_r2.gdt.
        /// </summary>
        private const string AdmissionGuid = "6F9619FF-8B86-D011-B42D-00C04FC964FF";

        [Fact]
        public async Task HomePage_ListsLatestTemplateRevisionsAndFormPrintersWithGroups()
        {
            var page = await Client.GetStringAsync("/");

            // The root path and /Home/GdHome must render the same page.
            Assert.Equal(page, await Client.GetStringAsync("/Home/GdHome"));
            Assert.Contains("<li>Admission</li>", page);
            Assert.DoesNotContain("Admission (old)", page);
            Assert.Contains("<li>Discharge &amp; Transfer</li>", page);
            Assert.DoesNotContain("GD_STRIP_CHART_PRINTER", page);
            var lab = page.IndexOf("<li>Lab Printer [ENET_PRINTER]</li>");
            var frontDesk = page.IndexOf("<li>Front Desk [WINDOWS_PRINTER]</li>");
            var group = page.IndexOf("<li>Ward Group [GROUP_PRINTER]</li>");
            var groupOnly = page.IndexOf("<li>Ward PDF [GD_PDF_PRINTER]</li>");
            // IndexOf gives -1 when an entry is missing, so "0 < lab" also fails when the first
            // entry is absent. The chain then fixes the listed order: Lab, Front Desk, Ward Group,
            // Ward PDF.
            Assert.True(0 < lab && lab < frontDesk && frontDesk < group && group < groupOnly);
            // Searching again past the first hit checks that Ward PDF is listed only once.
            Assert.Equal(-1, page.IndexOf("<li>Ward PDF", groupOnly + 1));
        }

        [Fact]
        public async Task TemplateDownload_AnswersTheLatestRevisionsFile()
        {
            var expected = File.ReadAllText(FormTemplateService.CP_TEMPLATE_DIRECTORY + "/admission_r2.gdt");

            // The triple braces in the interpolated string put literal braces around the GUID,
            // giving "{6F96...}". Both the braced form without a revision and the plain form with
            // revision=2 must return the revision-2 file.
            Assert.Equal(expected, await Client.GetStringAsync($"/api/templates/{{{AdmissionGuid}}}"));
            Assert.Equal(expected, await Client.GetStringAsync($"/api/templates/{AdmissionGuid}?revision=2"));
        }

        [Fact]
        public async Task TemplateDownload_UnknownGuid_Answers404()
        {
            var response = await Client.GetAsync("/api/templates/00000000-0000-0000-0000-000000000000");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }

        [Fact]
        public async Task FileUpload_RawBody_IsSavedUnderItsName()
        {
            // StringContent sends a text/plain body rather than multipart, so the body is saved as
            // is under the name given in the query.
            var response = await Client.PostAsync("/api/files?fileName=raw.txt", new StringContent("raw body"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("raw body", File.ReadAllText(UploadFolder + "raw.txt"));
        }

        [Fact]
        public async Task FileUpload_Multipart_SavesEachFileSectionUnderItsOwnName()
        {
            var content = new MultipartFormDataContent
            {
                { new StringContent("first"), "file", "one.gdf" },
                { new StringContent("second"), "file", "two.gdf" }
            };

            // For a multipart body, the file name in each section decides where that section is
            // saved, and the fileName query value is not used.
            var response = await Client.PostAsync("/api/files?fileName=ignored", content);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("first", File.ReadAllText(UploadFolder + "one.gdf"));
            Assert.Equal("second", File.ReadAllText(UploadFolder + "two.gdf"));
            Assert.False(File.Exists(UploadFolder + "ignored"));
        }

        [Fact]
        public async Task FileUpload_WithoutFileName_Answers400()
        {
            var response = await Client.PostAsync("/api/files", new StringContent("raw body"));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal("FileName cannot be null or empty!", await response.Content.ReadAsStringAsync());
            // A rejected upload must leave the upload folder empty.
            Assert.Empty(Directory.GetFiles(UploadFolder));
        }
    }
}
