/*
 * Packed list presentation item: source text plus a nested row template and prompt, over the
 * interaction item layer.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedListPresentationItemTemplate : PackingContainer<PackedInteractionItemTemplate>
    {
        public PackedString Source { get; set; }
        public PackingContainer RowTemplate { get; set; }
        public PackingContainer Prompt { get; set; }
    }
}
