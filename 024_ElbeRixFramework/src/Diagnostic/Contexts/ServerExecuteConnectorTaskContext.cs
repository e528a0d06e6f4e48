/*
 * Context for connector task execution whose entries go to dedicated storage with 30-day
 * retention.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Contexts
{
	public class ServerExecuteConnectorTaskContext : DiagnosticContext, IDedicatedStorageContext
	{
		public Guid WorkflowVersion { get; set; }
		public string ConnectorTaskId { get; set; }
		public string Login { get; set; }

		public string GetDedicatedStorageName()
		{
			// The name ignores every property, so all instances share one file.
			return "ExecuteConnectorTaskContext.txt";
		}

		public int GetNumberOfDaysAfterWhichDeleteOldFiles()
		{
			return 30;
		}
	}
}
