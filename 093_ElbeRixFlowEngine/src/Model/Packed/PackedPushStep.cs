using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Packed push step with its start variable mappings.
    /// </summary>
    public class PackedPushStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedList StartVariableMappings { get; set; }
    }
}
