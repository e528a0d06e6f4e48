/*
 * Packed static text item: one nested text template over the interaction item layer.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedStaticTextItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
    {
        public PackingContainer TextTemplate { get; set; }
    }
}
