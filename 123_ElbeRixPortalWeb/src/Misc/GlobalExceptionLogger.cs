using System.Reflection;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;
using System.Web.Http.Filters;
using log4net;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.Web.Misc
{
    /// <summary>
    /// Log unhandled exceptions with log4net
    /// </summary>
    public class GlobalExceptionLogger : ExceptionLogger, ILogger
    {
        /// <summary>
        /// A single static logger named after this class, shared by every instance.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Log unhandled exceptions with log4net
        /// </summary>
        /// <param name="context">ExceptionLoggerContext</param>
        public override void Log(ExceptionLoggerContext context)
        {
            // Interpolating the exception uses its ToString, so the stack trace is logged as well.
            logger.Error($"Unhandled exception thrown in {context.Request.Method} for request {context.Request.RequestUri}: {context.Exception}");
        }
        
        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="logmessage">The logmessage.</param>
        public void Error(string logmessage)
        {
            // Lets this class also serve as ILogger, writing through the same log4net logger.
            logger.Error(logmessage);
        }
    }
}
