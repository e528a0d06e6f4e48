/*
 * Packed form of a record field item: nested label and text templates and a UseLargeFont flag,
 * over the interaction item layer.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedRecordFieldItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
    {
        public PackingContainer Label { get; set; }
        public PackingContainer Text { get; set; }
        public PackedBoolean UseLargeFont { get; set; }
    }
}
