/*
 * Packed checkpoint step, carrying its title and text as general containers rather than plain
 * strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedCheckpointStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackingContainer Title { get; set; }
        public PackingContainer Text { get; set; }
    }
}
