/*
 * Packed form of one list row layout: five nested packed templates for large text, small text,
 * style key, grouping and hyperlink. Unlike the item containers, it uses the non-generic
 * PackingContainer base.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedListRowTemplate : ElbeRix.Framework.Serialization.PackingContainer
    {
        public ElbeRix.Framework.Serialization.PackingContainer LargeTextTemplate { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer SmallTextTemplate { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer StyleKeyTemplate { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer GroupExpressionTemplate { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer HyperlinkExpressionTemplate { get; set; }
    }
}
