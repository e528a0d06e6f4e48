/*
 * Holds the packed settings of a link item: large and small text, a URI container and a type
 * string. Each is a plain field that is stored and returned as is.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedLinkItemTemplate : PackingContainer<PackedInteractionItemTemplate>
    {
        private PackingContainer largeText;
        private PackingContainer smallText;
        private PackingContainer uri;
        /// <summary>
        /// This is a plain PackedString, so any value is accepted and stored unchanged, including
        /// values outside the four kinds listed above.
        /// </summary>
        private PackedString type;

        public PackingContainer LargeText
        {
            get => largeText;
            set => largeText = value;
        }

        public PackingContainer SmallText
        {
            get => smallText;
            set => smallText = value;
        }

        public PackingContainer URI
        {
            get => uri;
            set => uri = value;
        }

        /// <summary>
        ///     External, Internal, TextBox, or CheckBox
        /// </summary>
        public PackedString Type
        {
            get => type;
            set => type = value;
        }
    }
}
