/*
 * Holds the packed settings of a header item: one text template container, with
 * PackedInteractionItemTemplate as the type argument.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedHeaderItemTemplate : PackingContainer<PackedInteractionItemTemplate>
    {
        private PackingContainer textTemplate;

        public PackingContainer TextTemplate
        {
            get => textTemplate;
            set => textTemplate = value;
        }
    }
}
