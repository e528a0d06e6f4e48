/*
 * Holds one ResponseStatus: an error's code, message, stack trace and error list.
 */
namespace Elberix.Flow.Client.Portal2.Misc.ErrorHandling
{
    public class ErrorContainer
    {
        public ResponseStatus ResponseStatus { get; set; }
    }
}
