/*
 * Packed workflow: its own identity and version, a main identity and main version, a name, and
 * packed lists of steps, lanes, public property templates and embedded workflows, plus the
 * languages and a global type space string.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflow : PackingContainer
    {
        public PackedString Identity { get; set; }

        public PackedString Version { get; set; }

        public PackedString MainIdentity { get; set; }
        public PackedString MainVersion { get; set; }

        public PackedString WorkflowName { get; set; }

        public PackedList Steps { get; set; }

        public PackedList Lanes { get; set; }

        public PackedList PublicPropertyTemplates { get; set; }

        public PackedList EmbeddedWorkflows { get; set; }
        public PackedObject<List<string>> Languages { get; set; }
        public PackedString GlobalTypeSpace { get; set; }
    }
}
