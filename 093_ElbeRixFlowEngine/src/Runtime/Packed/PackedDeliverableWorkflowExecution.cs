/*
 * Packing container that holds the fields of a deliverable workflow execution. Identities, the
 * pegged user and the workflow version are packed strings. The parallel execution stack and the
 * title are nested containers. The trail is a packed list, trinkets and public properties are
 * packed dictionaries, and roles are a packed list of strings.
 */
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedDeliverableWorkflowExecution : PackingContainer
    {
        public PackedString PeggedUser { get; set; }

        public PackedString HandoverIdentity { get; set; }

        public PackedString ProcessIdentity { get; set; }

        public PackedString PreviousHandoverIdentity { get; set; }

        public PackingContainer ParallelExecutionStack { get; set; }

        public PackedString WorkflowVersion { get; set; }

        public PackedString WorkflowIdentity { get; set; }

        public PackedString ExecutionIdentity { get; set; }

        public PackedList Trail { get; set; }

        public PackedDictionary Trinkets { get; set; }

        public PackedDictionary PublicProperties { get; set; }

        public PackingContainer Title { get; set; }

        public PackedObject<List<string>> Roles { get; set; }
    }
}
