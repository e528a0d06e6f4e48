/*
 * Packed form of a blurb template, with title and value as containers.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedBlurbTemplate : PackingContainer
    {
        public PackingContainer Title { get; set; }
        public PackingContainer Value { get; set; }
    }
}
