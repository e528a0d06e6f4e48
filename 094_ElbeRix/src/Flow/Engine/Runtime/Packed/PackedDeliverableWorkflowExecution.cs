/*
 * The serializable form of a deliverable workflow execution. Identities, workflow version and user
 * are stored as packed strings. Trail, trinkets and public properties use packed collections, and
 * roles are a packed string list.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedDeliverableWorkflowExecution : PackingContainer
    {
        public PackedString PeggedUser { get; set; }
        public PackedString HandoverIdentity { get; set; }
        public PackedString ProcessIdentity { get; set; }
        public PackedString PreviousHandoverIdentity { get; set; }
        /// <summary>
        /// Held as a general packed container; ParallelExecutionStack.Pack produces a
        /// PackedParallelExecutionStack for it.
        /// </summary>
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
