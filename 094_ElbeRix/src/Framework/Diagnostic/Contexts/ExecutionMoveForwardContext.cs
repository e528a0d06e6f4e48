/*
 * Diagnostic context for one execution that names its dedicated file after Identity, as Execution_
 * plus the Guid in its default hyphenated form plus .txt. It returns 30 as the day limit for old
 * files.
 */
using ElbeRix.Framework.Diagnostic.Contexts;
using System;

namespace ElbeRix.Framework.Diagnostic.Contexts
{
    public class ExecutionMoveForwardContext : DiagnosticContext, IDedicatedStorageContext
    {
        public string Title { get; set; }
        public Guid Identity { get; set; }
        public string StateType { get; set; }

        public string GetDedicatedStorageName()
        {
            return "Execution_" + Identity.ToString() + ".txt";
        }

        public int GetNumberOfDaysAfterWhichDeleteOldFiles()
        {
            return 30;
        }
    }
}
