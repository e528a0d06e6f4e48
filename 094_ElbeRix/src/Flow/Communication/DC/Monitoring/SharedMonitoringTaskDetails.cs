/*
 * Holds a task's public variables as name-to-value strings, labelled by a friendly-name attribute,
 * together with its list of roles.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoringTaskDetails
	{
		[FriendlyName("Public variables")]
		public Dictionary<String, String> PublicVariables { get; set; }

		public List<SharedRole> Roles { get; set; }
	}
}
