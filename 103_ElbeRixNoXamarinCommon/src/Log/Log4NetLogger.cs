using log4net;
using log4net.Config;
using ElbeRix.Common.Log;
using ElbeRix.Common.Settings;
using System;
using System.Configuration;
using System.Reflection;

namespace ElbeRix.NoXamarinCommon.Log
{
    public class Log4NetLogger : INcLogger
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

        static Log4NetLogger()
        {
            InitLogger();
        }

        static void InitLogger()
        {
 
            object section;
            try
            {
                //prefetch section, so we get a better error message
                section = ConfigurationManager.GetSection(LoggerConfigurationSection);
            }
            catch (Exception e)
            {
                throw new ConfigurationErrorsException(String.Format("Config Section '{0}' not found", LoggerConfigurationSection), e);
            }

            if (section == null)
            {
                throw new ConfigurationErrorsException(String.Format("Config Section '{0}' not found", LoggerConfigurationSection));
            }

            XmlConfigurator.Configure();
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
    }
}
