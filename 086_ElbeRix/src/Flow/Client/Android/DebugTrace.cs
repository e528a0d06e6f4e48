/*
 * Accepts MvvmCross trace calls without writing them anywhere; the formatted overload catches a
 * FormatException and re-traces it at error level through that same overload, passing the original
 * level and message as arguments.
 */
using System;
using Cirrious.CrossCore.Platform;

namespace ElbeRix.Flow.Client.Android
{
    public class DebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            try {
            } catch (FormatException) {
                Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1}", level, message);
            }
        }
    }
}
