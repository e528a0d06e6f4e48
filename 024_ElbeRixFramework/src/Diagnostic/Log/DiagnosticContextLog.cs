/*
 * One context log record, in the form it is serialized or collected by a network server
 * measurement.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class DiagnosticContextLog
    {
        public DiagnosticContextLog()
        {
            // Local time, taken when the record is built.
            Time = DateTime.Now;
        }

        public DiagnosticContext DiagnosticContext { get; set; }
        public string Message { get; set; }
        public string ExceptionInfo { get; set; }
        public DateTime Time { get; set; }
        public ContextLogLevel LogLevel { get; set; }
    }
}
