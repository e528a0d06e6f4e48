/*
 * Describes a plain leveled logger whose error and debug calls can carry an exception, with a flag
 * per level reporting whether it is enabled.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public interface INcLogger
    {
        void LogInfo(string message);
        void LogError(string message);
        void LogError(string message, Exception exception);
        void LogDebug(string message);
        void LogDebug(string message, Exception exception);

        bool IsDebugEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsInfoEnabled { get; }
    }
}
