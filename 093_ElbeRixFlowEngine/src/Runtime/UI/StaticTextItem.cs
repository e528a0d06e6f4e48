/*
 * Represents an interaction item that only shows a fixed piece of text. It carries no user input,
 * ignores merges from a predecessor and yields no treasures. Packing writes the text next to the
 * base item's packed state, and both restore constructors read the text back after the base
 * constructor has rebuilt that state.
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
    public class StaticTextItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        public StaticTextItem(string text, StaticTextItemTemplate template, bool hidden) : base(template, hidden)
        {
            Text = text;
        }

        public string Text { get; private set; }

        /// <summary>
        /// Nothing is carried over from the predecessor, because the text comes only from
        /// construction or restore.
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
        /// The base state is attached as the parent, so the restore constructor below can pass
        /// packed.Parent back to the base class.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedStaticTextItem()
            {
                Text = Text
            }.WithParent(base.Pack(packingContext));
        }

        public StaticTextItem(PackedStaticTextItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Text = packed.Text;
        }

        /// <summary>
        /// A second restore path, from a type-converter container instead of packed data; it reads
        /// the same parent-then-text shape.
        /// </summary>
        internal StaticTextItem(StaticTextItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Text = container.Text;
        }
    }
}
