/*
 * Outcome of a file write: a Result plus the file path, with an HTTP status derived from Success.
 * The parameterless constructor means a failure with no message or path.
 */
using Microsoft.AspNetCore.Http;

namespace FormService.Models
{
    public class FileResult : Result
    {
        public string FilePath { get; set; }

        public FileResult()
            : this(false, null, null)
        {
        }

        public FileResult(bool success, string message, string filePath)
        {
            Success = success;
            Message = message;
            FilePath = filePath;
        }

        /// <summary>
        /// Only two codes come out: 400 when Success is false and 200 otherwise, so ToString prints
        /// for example 400 - message.
        /// </summary>
        public int StatusCode
        {
            get
            {
                if (!Success)
                {
                    return StatusCodes.Status400BadRequest;
                }

                return StatusCodes.Status200OK;
            }
        }

        public override string ToString()
        {
            return $"{StatusCode} - {Message}";
        }
    }
}
