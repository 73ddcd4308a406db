/*
 * Basic success flag and message; the parameterless constructor yields a failed result with no
 * message.
 */
namespace FormService.Models
{
    public class Result
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public Result() : this(false, null) { }

        public Result(bool success, string message)
        {
            Success = success;
            Message = message;
        }
    }
}
