/*
 * Context whose log entries go to a separate file for each Identity, kept for 30 days.
 */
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
			// The Guid is appended in its default hyphenated form, so each identity gets its own
			// file.
			return "Execution_" + Identity + ".txt";
		}

		public int GetNumberOfDaysAfterWhichDeleteOldFiles()
		{
			return 30;
		}
	}
}
