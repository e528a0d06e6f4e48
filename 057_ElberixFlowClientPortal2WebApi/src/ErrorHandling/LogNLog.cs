/*
 * Routes the application's ILog calls to NLog, mapping Information, Warning, Debug and Error to
 * the matching levels through one static logger named after this class and shared by every
 * instance.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling
{
    using Elberix.Flow.Client.Portal2.Misc;

    using NLog;

    public class LogNLog : ILog
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public LogNLog()
        {
        }

        public void Information(string message)
        {
            logger.Info(message);
        }

        public void Warning(string message)
        {
            logger.Warn(message);
        }

        public void Debug(string message)
        {
            logger.Debug(message);
        }

        public void Error(string message)
        {
           logger.Error(message);
        }
    }
}
