/*
 * General logger that does nothing: all three level checks return false, so code that checks them
 * first never builds a message, and every log method has an empty body.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcLoggerEmpty : INcLogger
    {
        public bool IsDebugEnabled => false;

        public bool IsErrorEnabled => false;

        public bool IsInfoEnabled => false;

        public void LogDebug(string message)
        {
        }

        public void LogDebug(string message, Exception exception)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogError(string message, Exception exception)
        {
        }

        public void LogInfo(string message)
        {
        }
    }
}
