/*
 * Receives two kinds of execution events: log points, with string variables and an offline-lane
 * flag, and workflow ends, with start time, login, variables and an optional process identity.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Context
{
    public interface IEventReceiver
    {
        void RegisterLogPoint(Guid executionIdentifier, Guid workflowIdentifier, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane);
        void RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string login, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity);
    }
}
