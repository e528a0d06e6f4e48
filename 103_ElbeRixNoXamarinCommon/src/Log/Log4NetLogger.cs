using log4net;
using log4net.Config;
using ElbeRix.Framework.Diagnostic.Log;
using Microsoft.Extensions.Logging;
using System;
using System.Configuration;
using System.Reflection;

namespace ElbeRix.Framework.DotNet.Log
{
    /// <summary>
    /// Serves both INcLogger and Microsoft.Extensions.Logging ILogger over one shared log4net
    /// logger.
    /// </summary>
    public class Log4NetLogger : INcLogger, ILogger
    {
        /// <summary>
        /// Name of the logger
        /// </summary>
        private const string LoggerName = "NcLogger";

        /// <summary>
        /// Name of the config section
        /// </summary>
        private const string LoggerConfigurationSection = "log4net";
        
        /// <summary>
        /// Instance of the logger
        /// </summary>
        static ILog logger = null;

        /// <summary>
        /// An exception here surfaces as TypeInitializationException, and the type stays unusable
        /// for the rest of the app domain.
        /// </summary>
        static Log4NetLogger()
        {
            InitLogger();
        }

        static void InitLogger()
        {
 
            object section;
            // The section is fetched first so that a broken or missing section gives a message
            // naming it, not a log4net error.
            try
            {
                //prefetch section, so we get a better error message
                section = ConfigurationManager.GetSection(LoggerConfigurationSection);
            }
            catch (Exception e)
            {
                throw new ConfigurationErrorsException(String.Format("Config Section '{0}' not found", LoggerConfigurationSection), e);
            }

            // GetSection returns null when no section with this name is declared.
            if (section == null)
            {
                throw new ConfigurationErrorsException(String.Format("Config Section '{0}' not found", LoggerConfigurationSection));
            }

            // Configures log4net from the same application configuration file that was just
            // checked.
            XmlConfigurator.Configure();
            // The logger comes from the repository of this assembly under the fixed name, so all
            // instances share it.
            logger = LogManager.GetLogger(Assembly.GetExecutingAssembly(), LoggerName);
        }

        private static ILog LoggerInstance
        {
            get
            {
                if (logger == null)
                    InitLogger();

                return logger;
            }
        }

        /// <summary>
        /// gets if debug is enabled 
        /// </summary>
        public bool IsDebugEnabled { get { return LoggerInstance.IsDebugEnabled; } }

        public bool IsErrorEnabled { get { return LoggerInstance.IsErrorEnabled; } }

        public bool IsInfoEnabled { get { return LoggerInstance.IsInfoEnabled; } }


        /// <summary>
        /// log debug info
        /// </summary>
        /// <param name="message">debug message to log</param>
        public void LogDebug(string message)
        {

            LoggerInstance.Debug(message);
        }

        /// <summary>
        /// log debug info
        /// </summary>
        /// <param name="message">debug message to log</param>
        /// <param name="exception">exception to log</param>
        public void LogDebug(string message, Exception exception)
        {
            LoggerInstance.Debug(message, exception);
        }

        /// <summary>
        /// log info
        /// </summary>
        /// <param name="message">Info message to log</param>
        public void LogInfo(string message)
        {
            LoggerInstance.Info(message);
        }



        /// <summary>
        /// log a error
        /// </summary>
        /// <param name="message">Error message to log</param>
        public void LogError(string message)
        {
            LoggerInstance.Error(message);
        }

        /// <summary>
        /// log error
        /// </summary>
        /// <param name="message">error message to log</param>
        /// <param name="exception">exception to log</param>
        public void LogError(string message, Exception exception)
        {
            LoggerInstance.Error(message, exception);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // None is never enabled. Trace and Debug map to debug; Information maps to info;
            // Warning, Error and Critical all map to error.
            return logLevel == LogLevel.None ? false : logLevel <= LogLevel.Debug ? IsDebugEnabled : logLevel == LogLevel.Information ? IsInfoEnabled : IsErrorEnabled;
        }

        /// <summary>
        /// log through Microsoft.Extensions.Logging: trace and debug as debug, information as info, the rest as error
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            // The formatter runs only after the level check, so disabled levels never build a
            // message.
            var message = formatter(state, exception);
            // This branching must stay in step with IsEnabled, or a message can pass the check but
            // go to another level.
            if (logLevel <= LogLevel.Debug)
                LoggerInstance.Debug(message, exception);
            else if (logLevel == LogLevel.Information)
                LoggerInstance.Info(message, exception);
            else
                LoggerInstance.Error(message, exception);
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // Scopes are not supported. A using block accepts the null result.
            return null;
        }
    }
}
