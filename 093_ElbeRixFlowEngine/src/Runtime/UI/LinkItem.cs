/*
 * Represents a link shown to the user: a large text, a small text and a URI, with the link type
 * read from its template. It can be built from a template with the values given, from a packed
 * form, or from a type-converter container, and each of these copies the same three strings. It
 * carries no user input, so merging from a predecessor and searching for treasures both do
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class LinkItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        public LinkItem(LinkItemTemplate template, string largeText, string smallText, string uri, bool hidden) : base(template, hidden)
        {
            LargeText = largeText;
            SmallText = smallText;
            URI = uri;
        }
        
        public new LinkItemTemplate Template => (LinkItemTemplate) base.Template;

        public string LargeText { get; private set; }
        public string SmallText { get; private set; }
        public string URI { get; private set; }

        public LinkType Type => Template.Type;

        /// <summary>
        /// Nothing is carried over on reload, because the item holds no state the user can change.
        /// </summary>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            return Task.CompletedTask;
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// Hides the base Pack: the three strings go into a PackedLinkItem whose parent is the base
        /// item's own packed form, and the packed constructor below reads them back in the same
        /// shape.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLinkItem
                   {
                       LargeText = this.LargeText,
                       SmallText = this.SmallText,
                       URI = this.URI,
                   }.WithParent(base.Pack(packingContext));
        }

        public LinkItem(PackedLinkItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            LargeText = packed.LargeText;
            SmallText = packed.SmallText;
            URI = packed.URI;
        }

        internal LinkItem(LinkItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            LargeText = container.LargeText;
            SmallText = container.SmallText;
            URI = container.URI;
        }
    }
}
