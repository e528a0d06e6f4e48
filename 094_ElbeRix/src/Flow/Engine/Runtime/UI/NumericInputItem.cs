/*
 * Models a numeric input holding an optional decimal that can be changed after construction, with
 * a prompt and an allow-empty rule read from the template. The output always wraps Value in a
 * numeric trinket, even when it is null. Packing turns the number into invariant-culture text,
 * using an empty string for null, and the unpacking constructor reverses this.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using System.Globalization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class NumericInputItem : InputInteractionItem, ICanBePacked
    {
        string prompt;
        decimal? value;

        public NumericInputItem(NumericInputItemTemplate template, string prompt, decimal? value, IInteractionItemHabitat habitat)
            : base(template, habitat)
        {
            Prompt = prompt;
            Value = value;
        }

        public new NumericInputItemTemplate Template
        {
            get { return (NumericInputItemTemplate) base.Template; }
        }

        public string Prompt
        {
            get { return prompt; }
            internal set { prompt = value; }
        }

        public decimal? Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool AllowEmpty
        {
            get { return Template.AllowEmpty; }
        }

        public override bool IsOutputAcceptable
        {
            // A null Value is acceptable only when the template allows an empty value.
            get { return AllowEmpty || Value.HasValue; }
        }

        protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            return new NumericTrinket(Value);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedNumericInputItem
            {
                Value = Value.HasValue ? Value.Value.ToString(CultureInfo.InvariantCulture) : "",
                Prompt = Prompt
            }.WithParent(base.Pack(packingContext));
        }

        public NumericInputItem(PackedNumericInputItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            // Empty text restores null and any other text is parsed with invariant culture, so
            // "12.50" becomes 12.50m; text that is not a number makes decimal.Parse throw.
            Value = packed.Value.Value.Length > 0 ? decimal.Parse(packed.Value, CultureInfo.InvariantCulture) : (decimal?) null;
            Prompt = packed.Prompt;
        }
    }
}
