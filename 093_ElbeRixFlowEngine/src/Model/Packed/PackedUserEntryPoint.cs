/*
 * Packed user entry point: role names, a start parameter schema string, and a flag that allows a
 * start without parameters.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserEntryPoint : PackingContainer<PackedWorkflowEntryPoint>
	{
        public PackedObject<List<string>> Roles { get; set; }
        public PackedString StartParameterSchema { get; set; }
        public PackedBoolean AllowParameterlessStart { get; set; }
    }
}
