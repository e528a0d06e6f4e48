/*
 * Describes one process instance: its identity and workflow version, its participant logins, who
 * started it from which sitting, and a calculated identity string. Identity, version and
 * participants are fixed once constructed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerProcess
	{
		#region Constructors

		public ServerProcess(Guid processIdentity, Guid workflowVersion, IEnumerable<string> participantLogins, string startedByLogin, 
			Guid startedBySitting, string calculatedProcessIdentity)
		{
			ProcessIdentity = processIdentity;
			WorkflowVersion = workflowVersion;
			// ToArray takes a snapshot, so later changes to the passed sequence do not reach the
			// process. A null sequence throws ArgumentNullException.
			ParticipantLogins = participantLogins.ToArray();
			StartedByLogin = startedByLogin;
			StartedBySitting = startedBySitting;
			CalculatedProcessIdentity = calculatedProcessIdentity;
		}

		#endregion Constructors

		#region Public Properties

		public Guid ProcessIdentity { get; }
		public Guid WorkflowVersion { get; }
		public String[] ParticipantLogins { get; }
		public string StartedByLogin { get; set; }
		public Guid StartedBySitting { get; set; }

		public string CalculatedProcessIdentity { get; set; }

		#endregion Public Properties

	}
}
