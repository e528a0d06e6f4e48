/*
 * Packed table step, holding a data container and a variable name string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedTableStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackingContainer Data { get; set; }

        public PackedString VariableName { get; set; }
    }
}
