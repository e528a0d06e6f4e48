/*
 * Packed blurb: a nested title and a nested value template, on the non-generic container base.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedSubTaskItemBlurbTemplate : ElbeRix.Framework.Serialization.PackingContainer
    {
        public ElbeRix.Framework.Serialization.PackingContainer Title { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer Value { get; set; }
    }
}
