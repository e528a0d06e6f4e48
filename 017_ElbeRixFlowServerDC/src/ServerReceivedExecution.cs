/*
 * Marks an execution as received at a handover and records whether its machine sequence has
 * completed.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerReceivedExecution
	{
	    #region Public Properties

		public Guid HandoverIdentity { get; set; }
		public Guid ExecutionIdentity { get; set; }
	    public bool HasCompletedMachineSequence { get; set; }
	    #endregion Public Properties
	}
}
