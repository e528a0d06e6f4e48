/*
 * Describes one monitored task: three Guid identities, display color, name, assignee, application,
 * execution status, and timing values kept as strings.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoringTask
	{
		/// <summary>
		/// Constant text for an unassigned identity; the class itself never applies it to Assignee.
		/// </summary>
		public const String UNASSIGNED_IDENTITY = "unassigned";
		public Guid HandoverIdentity {get;set;}
		public Guid WorkflowIdentity {get;set;}
		public Guid ProcessIdentity {get;set;}
		public String BackgroundColor {get;set;}
		public String TaskName {get;set;}
		public String Assignee {get;set;}
		public String Application {get;set;}
		public String CalculatedProcessIdentity {get;set;}
		public String WaitingTime {get;set;}
		public String Created {get;set;}
		public String WorkStarted {get;set;}
		public String RunTime {get;set;}
		public String WorkFinished {get;set;}
		public SharedExecutionStatus Status { get; set; }
	}
}
