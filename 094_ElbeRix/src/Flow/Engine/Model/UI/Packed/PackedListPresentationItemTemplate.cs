/*
 * Holds the packed settings of an item that presents a list: a source string, a row template and a
 * prompt. Its type argument is PackedInteractionItemTemplate directly, not the input template.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedListPresentationItemTemplate : PackingContainer<PackedInteractionItemTemplate>
    {
        private PackedString source;
        private PackingContainer rowTemplate;
        private PackingContainer prompt;

        public PackedString Source
        {
            get => source;
            set => source = value;
        }

        public PackingContainer RowTemplate
        {
            get => rowTemplate;
            set => rowTemplate = value;
        }

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }
    }
}
