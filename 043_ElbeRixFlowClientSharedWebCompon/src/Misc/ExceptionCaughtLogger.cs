/*
 * Writes a caught exception to the console, stack trace first and then the message, and does not
 * rethrow it.
 */
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class ExceptionCaughtLogger : IExceptionCaughtLogger
    {
        public void Caught(Exception exception)
        {
            Console.WriteLine(exception.StackTrace);
            Console.WriteLine(exception.Message.ToString());
        }
    }
}
