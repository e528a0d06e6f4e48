/*
 * A numeric input field holding an optional decimal, its prompt, and the value it started with.
 * The template decides whether an empty value is allowed and how a reloaded item merges with its
 * predecessor's value. Output is a single numeric trinket built from Value. Packing writes Value
 * as an invariant-culture string, so the packed constructor can parse it back.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;
using System.Linq;
using System.Globalization;
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class NumericInputItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public NumericInputItem(NumericInputItemTemplate template, string prompt, decimal? value, bool hidden, IInteractionItemHabitat habitat)
            : base(template, hidden, habitat)
        {
            Prompt = prompt;
            // Both start equal; MergeFrom later passes the predecessor's initial and current
            // values, together with this item's InitialValue, to ValueMerger.
            Value = InitialValue = value;
        }

        public new NumericInputItemTemplate Template { get { return (NumericInputItemTemplate)base.Template; } }
        public string Prompt { get;  }

        public decimal? InitialValue { get;  }
        public decimal? Value { get; set; }
        public bool AllowEmpty
        {
            get
            {
                return Template.AllowEmpty;
            }
        }

        public override Task MergeFrom(InteractionItem predecessor)
        {
            // Only a predecessor of the same type contributes; any other kind leaves Value as the
            // constructor set it.
            if (predecessor is NumericInputItem predecessorNumber)
            {
                Value = ValueMerger.Merge(predecessorNumber.InitialValue, predecessorNumber.Value, InitialValue, Template.ReloadMergeStrategy);
            }
            return Task.CompletedTask;
        }

        public override bool IsOutputAcceptable
        {
            get
            {
                // Example: AllowEmpty false, Value null and not hidden gives false; a hidden item
                // passes even when empty.
                return AllowEmpty || Value.HasValue || Hidden;
            }
        }

        /// <summary>
        /// A null Value is handed to NumericTrinket.Create as is.
        /// </summary>
        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context) =>
            Task.FromResult<Trinket>(NumericTrinket.Create(Value));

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
            // Null packs as an empty string, which the packed constructor reads back as null;
            // 1234.5 packs as "1234.5" whatever the current culture is.
            return new PackedNumericInputItem()
            {
                Value = Value?.ToString(CultureInfo.InvariantCulture) ?? "",
                Prompt = Prompt,
            }.WithParent(base.Pack(packingContext));
        }

        public NumericInputItem(PackedNumericInputItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Parsed with the same invariant culture used when packing. InitialValue is not
            // packed, so after this restore it takes the restored value, while the container
            // constructor below restores it directly.
            Value = InitialValue = packed.Value.Value.Length > 0 ? decimal.Parse((string)packed.Value, CultureInfo.InvariantCulture) : new decimal?();
            Prompt = packed.Prompt;
        }

   
        internal NumericInputItem(Runtime.UI.TypeConverters.Containers.NumericInputItemContainer container,PackingContext context) : base(container.Parent,context)
        {
            Value = container.Value;
            Prompt = container.Prompt;
            InitialValue = container.InitialValue;
        }
    }

}
