/*
 * Carries what running one connector task needs: workflow identity and version, task id, password,
 * execution id, optional process id, two table flags and packed arguments.
 */
using System;
using PackedIoC;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedConnectorTaskExecutionRequest
    {
        public Guid WorkflowIdentity { get; set; }

        public Guid WorkflowVersion { get; set; }

        public string ConnectorTaskId { get; set; }

        public string Password { get; set; }

        public Guid ExecutionId { get; set; }

        public Guid? ProcessId { get; set; }

        public bool UseTreasuresForTables { get; set; }

        public bool AllowSQLiteTables { get; set; }

        public PackedContent Arguments { get; set; }
    }
}
