using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    /// <summary>
    /// Packed push step with its start variable mappings and, when given, its target version.
    /// </summary>
    public class PackedPushStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedList StartVariableMappings { get; set; }
        public PackedString VersionId { get; set; }
    }
}
