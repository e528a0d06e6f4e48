/*
 * Discards everything, yet NcDiagnosticLogger still counts such writes as done, so nothing falls
 * back to the general log.
 */
using ElbeRix.Framework.Diagnostic.Contexts;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcDedicatedStorageLoggerEmpty : INcDedicatedStorageLogger
    {
        public void Log(IDedicatedStorageContext dedicatedStorageContext, string contents)
        {
        }
    }
}
