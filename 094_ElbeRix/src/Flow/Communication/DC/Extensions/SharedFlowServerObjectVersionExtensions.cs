/*
 * Answers simple questions about a server object version: whether it is committed, its local
 * check-in time and its successor's number.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
	public static class SharedFlowServerObjectVersionExtensions
	{
		public static bool IsCommitted( this SharedFlowServerObjectVersion version )
		{
			// Any state other than New or Acquired counts as committed, and null does not.
			return version != null && version.State != ServerObjectVersionState.New && version.State != ServerObjectVersionState.Acquired;
		}

		public static DateTime CheckInTimeLocal( this SharedFlowServerObjectVersion version )
		{
			return version.CheckInTime.ToLocalTime();
		}

		public static int NextVersionNumber( this SharedFlowServerObjectVersion version )
		{
			// With no previous version, numbering starts at 1; version 4 yields 5.
			return version == null ? 1 : version.VersionNumber + 1;
		}
	}
}
