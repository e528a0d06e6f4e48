/*
 * Packed end step: return variable names as a packed string list, linked variable mappings, and
 * the identifier and version identifier of a linked workflow.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedEndStep : PackingContainer<PackedWorkflowStep>
	{
        public PackedObject<List<string>> ReturnVariableNames { get; set; }
        public PackedList LinkedVariableMappings { get; set; }
        public PackedString LinkedWorkflowVersionIdentifier { get; set; }
        public PackedString LinkedWorkflowIdentifier { get; set; }
    }
}
