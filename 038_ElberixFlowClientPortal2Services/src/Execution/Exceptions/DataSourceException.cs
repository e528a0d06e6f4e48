/*
 * Message-only exception raised when data source configuration or request checks fail.
 */
namespace Elberix.Flow.Client.Portal2.Services.Execution.Exceptions
{
    public class DataSourceException : Exception
    {
        public DataSourceException(string message) : base(message)
        {
        }
    }
}
