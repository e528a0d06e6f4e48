/*
 * Represents a display-only header that holds a text string, yields no output or treasures, and
 * keeps nothing from a predecessor on merge. Besides direct construction, it can be rebuilt from a
 * packed record or a type-converter container. Each of those restores the base part, including the
 * template lookup, from its parent data before the text is copied.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class HeaderItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        public string Text { get; private set; }

        public HeaderItem(string text, HeaderItemTemplate template, bool hidden) : base(template, hidden)
        {
            Text = text;
        }

        /// <summary>
        /// Nothing is carried over, because the text is set only in constructors.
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
        /// The base record becomes the parent, and the packed constructor reads it back through
        /// packed.Parent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHeaderItem
            {
                Text = Text,
            }.WithParent(base.Pack(packingContext));
        }

        public HeaderItem(PackedHeaderItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Text = packed.Text;
        }

        internal HeaderItem(HeaderItemContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            Text = container.Text;
        }
    }
}
