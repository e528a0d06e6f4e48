/*
 * Data record for one write to dedicated storage: content, context name, file name and the day
 * limit for old files.
 */
namespace ElbeRix.Framework.Diagnostic.Log
{
    public class DedicatedStorageLogEntry
    {
        public string Content { get; set; }
        public string ContextName { get; set; }
        public string FileName { get; set; }
        public int NumberOfDaysAfterWhichDeleteOldFiles { get; set; }
    }
}
