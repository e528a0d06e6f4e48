/*
 * Data for one dedicated-storage write: text, context name, target file and retention in days.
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
