/*
 * General logger that drops every message and reports every level as disabled, so callers that
 * check the enabled flags can skip building messages. NcResolver returns it when no INcLogger is
 * registered.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcLoggerEmpty : INcLogger
    {
        public void LogInfo(string message)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogError(string message, Exception exception)
        {
        }

        public void LogDebug(string message)
        {
        }

        public void LogDebug(string message, Exception exception)
        {
        }

        public bool IsDebugEnabled => false;
        public bool IsErrorEnabled => false;
        public bool IsInfoEnabled => false;
    }
}
