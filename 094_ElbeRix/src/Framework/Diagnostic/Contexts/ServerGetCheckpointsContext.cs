/*
 * Dedicated-storage context with no data of its own that names one fixed file and returns a 3-day
 * limit for old files.
 */
using ElbeRix.Framework.Diagnostic.Contexts;
namespace ElbeRix.Framework.Diagnostic.Contexts
{
    public class ServerGetCheckpointsContext : DiagnosticContext, IDedicatedStorageContext
    {
        public string GetDedicatedStorageName()
        {
            return "GetCheckpointsContext.txt";
        }

        public int GetNumberOfDaysAfterWhichDeleteOldFiles()
        {
            return 3;
        }
    }
}
