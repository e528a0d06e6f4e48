using System;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// Defines a class that constructs <see cref="CheckBoxItem"/> objects suitable for the UI context.
    /// </summary>
    public class CheckBoxItem : InputInteractionItem, ICanBePacked
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxItem"/> class.
        /// </summary>
        public CheckBoxItem(CheckBoxItemTemplate template, string prompt, bool value, IInteractionItemHabitat habitat)
            : base(template, habitat)
        {
            Prompt = prompt;
            Value = value;
        }

        /// <summary>
        /// Gets the item's template.
        /// </summary>
        public new CheckBoxItemTemplate Template
        {
            get { return (CheckBoxItemTemplate) base.Template; }
        }

        /// <summary>
        /// Gets whether the checkbox must be checked.
        /// </summary>
        public bool MustBeChecked
        {
            // Read from the template each time; the item itself stores no copy.
            get { return Template.MustBeChecked; }
        }

        /// <summary>
        /// Gets the text that should be shown next to the control.
        /// </summary>
        public string Prompt { get; private set; }

        /// <summary>
        /// Gets or sets the runtime value of this item.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// Returns a <see cref="ITrinket"/> suited for use as a runtime value on an interaction.
        /// </summary>
        /// <param name="trinkets">An ordinary <see cref="ITrinketSpace"/> instance.</param>
        /// <param name="context"></param>
        protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            return BooleanTrinket.Get(Value);
        }

        /// <summary>
        /// Returns whether the output currently present on this item is legal.
        /// </summary>
        public override bool IsOutputAcceptable
        {
            // A required checkbox is only acceptable when checked; an optional one always is.
            get
            {
                if (Template.MustBeChecked)
                    return Value;
                return true;
            }
        }

        /// <summary>
        /// Attempts to restore the specified trinket value on this interaction item.
        /// </summary>
        public override void Restore(Trinket value)
        {
            // A required checkbox ignores restored values, so the user must tick it again each
            // time.
            if (!Template.MustBeChecked)
                Value = value.Convert<BooleanTrinket>().Value;
        }


        /// <summary>
        /// Creates a <see cref="PackingContainer"/> instance holding the state of this item.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Prompt is packed because, unlike MustBeChecked, it is not read back from the
            // template.
            return new PackedCheckBoxItem {Value = Value, Prompt = Prompt}.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Unpacks a packed instance, restoring its state.
        /// </summary>
        public CheckBoxItem(PackedCheckBoxItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Value = packed.Value;
            Prompt = packed.Prompt;
        }
    }
}
