/*
 * Error status with a string code and message, plus a loosely typed stack trace and error list.
 */
namespace Elberix.Flow.Client.Portal2.Misc.ErrorHandling
{
    public class ResponseStatus
    {
        public string ErrorCode { get; set; }
        public string Message { get; set; }
        public object StackTrace { get; set; }
        public object[] Errors { get; set; }
    }
}
