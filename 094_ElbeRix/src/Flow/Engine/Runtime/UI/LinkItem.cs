/*
 * Holds a link shown in an interaction, with large and small display text and a URI. The link type
 * is not stored on the item but is read from its template. It can be packed into a PackedLinkItem
 * and restored from one.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class LinkItem : InteractionItem, ICanBePacked
    {
        public LinkItem(LinkItemTemplate template, string largeText, string smallText, string uri)
            : base(template)
        {
            LargeText = largeText;
            SmallText = smallText;
            URI = uri;
        }

        public LinkItemTemplate Template
        {
            // The cast assumes the base template is always the LinkItemTemplate given to the
            // constructor, or the one restored by the base packed-form constructor.
            get { return (LinkItemTemplate)base.Template; }
        }

        public string LargeText { get; private set; }
        public string SmallText { get; private set; }
        public string URI { get; private set; }

        public LinkType Type
        {
            get
            {
                return Template.Type;
            }
        }

        /// <summary>
        /// Only the three strings are packed. The template, and with it Type, travels in the parent
        /// container from base.Pack.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            
            return new PackedLinkItem()
                {
                    LargeText = LargeText,
                    SmallText = SmallText,
                    URI = URI
                }.WithParent(base.Pack(packingContext));
        }

        public LinkItem(PackedLinkItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            LargeText = packed.LargeText;
            SmallText = packed.SmallText;
            URI = packed.URI;
        }
    }
}
