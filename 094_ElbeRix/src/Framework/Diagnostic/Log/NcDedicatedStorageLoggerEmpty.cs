/*
 * Dedicated storage logger that does nothing: Log ignores its context and contents.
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
