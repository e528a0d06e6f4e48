/*
 * Receives log points and end-of-workflow notifications for an execution, each with string
 * variables. Log points carry an offline-lane flag; end events carry start time, login and an
 * optional process identity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IEventReceiver
	{
		Task RegisterLogPoint(
			Guid executionIdentifier, Guid workflowIdentifier, 
			string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane);

		Task RegisterEndWorkflow(
			Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string login,
			IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity);
	}
}
