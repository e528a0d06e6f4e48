/*
 * Implements INcLogger with members that do nothing: each enabled flag returns false, and each log
 * method discards its message and exception.
 */
using ElbeRix.Framework.Diagnostic.Log;
using System;

namespace ElbeRix.Framework.DotNet.Log
{
    public class NoLogger : INcLogger
    {
        /// <summary>
        /// A caller that tests this flag first can skip building a message that would be discarded
        /// anyway.
        /// </summary>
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
