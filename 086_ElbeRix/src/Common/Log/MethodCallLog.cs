using System;
using System.Diagnostics;
using ElbeRix.Common.DependencyInjection;

namespace ElbeRix.Common.Log
{
    /// <summary>Logs a method call's start, its debug lines and its end with the time it took (debug mode only).</summary>
    public sealed class MethodCallLog : IDisposable
    {
        private readonly string method;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public MethodCallLog(string method, string details = null)
        {
            this.method = method;
            LogDebug("begin " + details);
        }

        public void LogDebug(string message)
        {
            if (NcResolver.Logger.IsDebugEnabled)
                NcResolver.Logger.LogDebug(method + ": " + message + " " + NcResolver.ContextLogInfo.LogInfo);
        }

        public void Dispose() => LogDebug("end after " + watch.ElapsedMilliseconds + " ms");
    }
}
