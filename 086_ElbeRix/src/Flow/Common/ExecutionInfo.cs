/*
 * Carries a snapshot of one workflow execution: its identity, the workflow it runs, its
 * timestamps, execution and task status, display settings, public string values and the linked
 * WorkflowInfo. All members are plain settable properties with no checks.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Common;

namespace ElbeRix.Flow.Common
{
	public class ExecutionInfo
	{
		public enum ExecutionStatus
        {
            Created,
            Faulted,
            RanToCompletion,
            Running,
			Canceled,
			ScheduledExecution
        }

		public enum TaskStatus
		{
			None,
			Faulted,
			Deffered
		}
		
		public Guid Guid { get; set; }

		public String WorkflowName { get; set; }
		
		public String WorkflowDescription { get; set; }
		
		public String WorkflowGuid { get; set; }
		
		public String DisplayName { get; set; }

        public DateTime Created { get; set; }
        
		public DateTime LastAccessed { get; set; }
        
		public ExecutionStatus Status { get; set; }
        
		/// <summary>
		/// This uses its own enum, separate from Status, so a run's status and its tasks' status
		/// are stored independently.
		/// </summary>
		public TaskStatus TasksStatus { get; set; }

		public bool SupportsOfflineMode { get; set; }

        public bool AllowAnonymousExecution { get; set; }

        public String IconStringName { get; set; }

        public String BackgroundColor { get; set; }

		public bool AutoLoop { get; set; }

		public Dictionary<String, String> PublicValues { get; set; }

		public WorkflowInfo WorkflowInfo { get; set; }
	}
}
