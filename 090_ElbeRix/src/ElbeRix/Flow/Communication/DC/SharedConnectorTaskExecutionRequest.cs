/*
 * Request to run one connector task within a workflow version, carrying credentials, execution and
 * process ids, table options and packed arguments; the proxy subclass adds only a connector name.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedConnectorTaskExecutionRequest
	{
		public Guid WorkflowIdentity { get; set; }

		public Guid WorkflowVersion { get; set; }

		public string ConnectorTaskId { get; set; }

		public string DesignerLabel { get; set; }

		public string Password { get; set; }

		public string Token { get; set; }

		/// <summary>
		/// Only a flag sent with Password; nothing here encrypts or checks it.
		/// </summary>
		public bool IsPasswordEncrypted { get; set; }
		
		public Guid ExecutionId { get; set; }

		public Guid? ProcessId { get; set; }

		public bool UseTreasuresForTables { get; set; }
		
		public bool AllowSQLiteTables { get; set; }

		public PackedContent Arguments { get; set; }
	}

	public class ProxySharedConnectorTaskExecutionRequest : SharedConnectorTaskExecutionRequest
	{
		public string ConnectorName { get; set; }

	}
}
