/*
 * Holds one immutable migration message and the flag taken from the constructor's isError
 * argument.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger
{
    public class Issue
    {
        public Issue(string message, bool isError)
        {
            this.Message = message;
            this.IsWarning = isError;
        }

        public string Message { get; }

        public bool IsWarning { get; }
    }
}
