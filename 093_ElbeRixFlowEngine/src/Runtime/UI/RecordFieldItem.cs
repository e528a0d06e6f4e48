/*
 * A read-only display item showing a label, a text and a large-font flag. It takes no input:
 * MergeFrom keeps nothing from a predecessor and FindTreasures yields none. The three values are
 * fixed at construction and round-trip through Pack and either restoring constructor.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class RecordFieldItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Hides the base Label with new, so code holding an InteractionItem reference reads the
        /// base member, not this one.
        /// </summary>
        public new string Label { get; private set; }

        public string Text { get; private set; }

        public bool UseLargeFont { get; private set; }

        /// <summary>
        /// A reload copies nothing from the predecessor; the new item keeps the values it was built
        /// with.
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

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedRecordFieldItem()
            {
                Label = Label,
                Text = Text,
                UseLargeFont = UseLargeFont,
            }.WithParent(base.Pack(packingContext));
        }

        public RecordFieldItem(PackedRecordFieldItem packed,PackingContext packingContext): base(packed.Parent,packingContext)
        {
            Label = packed.Label;
            Text = packed.Text;
            UseLargeFont = packed.UseLargeFont;
        }

        public RecordFieldItem(string label, string text, bool useLargeFont, RecordFieldItemTemplate template, bool hidden)
            : base(template, hidden)
        {
            Label = label;
            Text = text;
            UseLargeFont = useLargeFont;
        }

         internal RecordFieldItem(Runtime.UI.TypeConverters.Containers.RecordFieldItemContainer container,PackingContext context):base(container.Parent,context)
        {
            Label = container.Label;
            Text = container.Text;
            UseLargeFont = container.UseLargeFont;
        }
    }
}
