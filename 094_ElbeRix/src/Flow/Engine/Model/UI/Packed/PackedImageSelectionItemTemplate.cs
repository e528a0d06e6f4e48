/*
 * Holds the packed settings of an image selection input item: a source string, a multiselect flag,
 * item text and image templates, a prompt and a default selection expression. All six members are
 * plain fields behind pass-through properties, with no checks on null or content.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedImageSelectionItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackedString source;
        private PackedBoolean multiselect;
        private PackingContainer itemTextTemplate;
        /// <summary>
        /// The image template is a PackedString while the matching text template is a
        /// PackingContainer, so the two must be assigned with different packed types.
        /// </summary>
        private PackedString itemImageTemplate;
        private PackingContainer prompt;
        private PackedString defaultSelectionExpression;

        public PackedString Source
        {
            get => source;
            set => source = value;
        }

        public PackedBoolean Multiselect
        {
            get => multiselect;
            set => multiselect = value;
        }

        public PackingContainer ItemTextTemplate
        {
            get => itemTextTemplate;
            set => itemTextTemplate = value;
        }

        public PackedString ItemImageTemplate
        {
            get => itemImageTemplate;
            set => itemImageTemplate = value;
        }

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        public PackedString DefaultSelectionExpression
        {
            get => defaultSelectionExpression;
            set => defaultSelectionExpression = value;
        }
    }
}
