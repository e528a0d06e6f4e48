/*
 * One captured context log message with its level, formatted exception text and context. The
 * constructor stamps Time with the local DateTime.Now at creation.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class DiagnosticContextLog
    {
        public DiagnosticContextLog()
        {
            Time = DateTime.Now;
        }
        public DiagnosticContext DiagnosticContext { get; set; }
        public string Message { get; set; }
        public string ExceptionInfo { get; set; }
        public DateTime Time { get; set; }
        public ContextLogLevel LogLevel { get; set; }
    }
}
