// Stand-in for the tus upload server that FormService was written for (no registry here serves
// it): a small working tus 1.0.0 endpoint for ASP.NET Core 2.x with only what FormService uses:
// OPTIONS, creation by POST, HEAD and PATCH. Each upload is stored in the upload folder as <id>
// (the bytes), <id>.metadata (the raw Upload-Metadata header), <id>.uploadlength and
// <id>.expiration; when an upload's offset reaches its length the callback gets its id.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Stubs.Tus
{
    public class TusUploadMiddleware
    {
        private const string TusVersion = "1.0.0";

        private readonly string _folder;
        private readonly Action<string> _onUploadCompleted;

        public TusUploadMiddleware(RequestDelegate next, string folder, Action<string> onUploadCompleted)
        {
            _folder = folder;
            _onUploadCompleted = onUploadCompleted;
        }

        public async Task Invoke(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;
            response.Headers["Tus-Resumable"] = TusVersion;
            response.Headers["Cache-Control"] = "no-store";

            if (HttpMethods.IsOptions(request.Method))
            {
                response.Headers["Tus-Version"] = TusVersion;
                response.Headers["Tus-Extension"] = "creation";
                response.StatusCode = StatusCodes.Status204NoContent;
                return;
            }

            if (request.Headers["Tus-Resumable"] != TusVersion)
            {
                response.Headers["Tus-Version"] = TusVersion;
                response.StatusCode = StatusCodes.Status412PreconditionFailed;
                return;
            }

            var fileId = request.Path.Value?.Trim('/') ?? "";
            if (HttpMethods.IsPost(request.Method) && fileId == "")
            {
                Create(context);
            }
            else if (!IsFileId(fileId) || !File.Exists(FilePath(fileId, ".uploadlength")))
            {
                response.StatusCode = StatusCodes.Status404NotFound;
            }
            else if (HttpMethods.IsHead(request.Method))
            {
                response.Headers["Upload-Offset"] = new FileInfo(FilePath(fileId, "")).Length.ToString(CultureInfo.InvariantCulture);
                response.Headers["Upload-Length"] = File.ReadAllText(FilePath(fileId, ".uploadlength"));
                response.Headers["Upload-Metadata"] = File.ReadAllText(FilePath(fileId, ".metadata"));
                response.StatusCode = StatusCodes.Status200OK;
            }
            else if (HttpMethods.IsPatch(request.Method))
            {
                await Append(context, fileId);
            }
            else
            {
                response.StatusCode = StatusCodes.Status405MethodNotAllowed;
            }
        }

        private void Create(HttpContext context)
        {
            if (!long.TryParse(context.Request.Headers["Upload-Length"], NumberStyles.None, CultureInfo.InvariantCulture, out var length))
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var fileId = Guid.NewGuid().ToString("N");
            File.WriteAllBytes(FilePath(fileId, ""), new byte[0]);
            File.WriteAllText(FilePath(fileId, ".metadata"), context.Request.Headers["Upload-Metadata"].ToString());
            File.WriteAllText(FilePath(fileId, ".expiration"), DateTimeOffset.UtcNow.AddDays(1).ToString("O", CultureInfo.InvariantCulture));
            File.WriteAllText(FilePath(fileId, ".uploadlength"), length.ToString(CultureInfo.InvariantCulture));

            context.Response.Headers["Location"] = $"{context.Request.PathBase}/{fileId}";
            context.Response.StatusCode = StatusCodes.Status201Created;
            if (length == 0)
            {
                _onUploadCompleted(fileId);
            }
        }

        private async Task Append(HttpContext context, string fileId)
        {
            var request = context.Request;
            var length = long.Parse(File.ReadAllText(FilePath(fileId, ".uploadlength")), CultureInfo.InvariantCulture);
            var offset = new FileInfo(FilePath(fileId, "")).Length;

            if (request.ContentType != "application/offset+octet-stream")
            {
                context.Response.StatusCode = StatusCodes.Status415UnsupportedMediaType;
                return;
            }
            if (!long.TryParse(request.Headers["Upload-Offset"], NumberStyles.None, CultureInfo.InvariantCulture, out var requestOffset) || requestOffset != offset)
            {
                context.Response.StatusCode = StatusCodes.Status409Conflict;
                return;
            }

            using (var file = new FileStream(FilePath(fileId, ""), FileMode.Append))
            {
                var buffer = new byte[81920];
                int read;
                while (offset < length && (read = await request.Body.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, length - offset))) > 0)
                {
                    await file.WriteAsync(buffer, 0, read);
                    offset += read;
                }
            }

            context.Response.Headers["Upload-Offset"] = offset.ToString(CultureInfo.InvariantCulture);
            context.Response.StatusCode = StatusCodes.Status204NoContent;
            if (offset == length)
            {
                _onUploadCompleted(fileId);
            }
        }

        private static bool IsFileId(string fileId)
        {
            return Guid.TryParseExact(fileId, "N", out _);
        }

        private string FilePath(string fileId, string suffix)
        {
            return Path.Combine(_folder, fileId + suffix);
        }
    }
}
