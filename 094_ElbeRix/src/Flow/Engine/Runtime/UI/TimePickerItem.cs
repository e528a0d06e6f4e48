using System;
using System.Globalization;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// An item used to get input from a time picker.
    /// </summary>
    public class TimePickerItem : InputInteractionItem, ICanBePacked
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimePickerItem"/> class.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="prompt">The prompt.</param>
        /// <param name="value">The value.</param>
        /// <param name="habitat">The habitat.</param>
        public TimePickerItem(TimePickerItemTemplate template, string prompt, string value, IInteractionItemHabitat habitat)
            : base(template, habitat)
        {
            this.Prompt = prompt;
            this.AllowEmpty = template.AllowEmpty;

            // Accepts 24-hour times with one or two hour digits and two minute digits, for example
            // "7:05" or "23:59"; "24:00" and "7:5" are rejected.
            var regex = new Regex(@"^(?:0?[0-9]|1[0-9]|2[0-3]):[0-5][0-9]$");
            // Regex.IsMatch throws on a null value.
            if (regex.IsMatch(value))
            {
                this.Value = value;
            }
            else if (this.AllowEmpty)
            {
                this.Value = string.Empty;
            }
            else
            {
                // An invalid value with no empty allowed falls back to the current local time, for
                // example "14:30".
                var localDateTime = DateTime.Now.ToLocalTime();
                this.Value = localDateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the prompt.
        /// </summary>
        /// <value>The prompt.</value>
        public string Prompt { get; private set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>In HH:mm 24-hour format</value>
        public string Value { get; set; }

        /// <summary>
        /// Gets a value indicating whether empty values are allowed.
        /// </summary>
        /// <value>True if empty values are allowed.</value>
        public bool AllowEmpty { get; private set; }

        /// <summary>
        /// Turns this object into a trinket.
        /// </summary>
        /// <param name="trinkets">The trinkets.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected override Trinket ToTrinket(ITrinketSpace trinkets, Context.IExecutionContext context)
        {
            // Both branches return the same string for non-null values; only a null value with
            // empty allowed becomes an empty string.
            if (this.AllowEmpty && string.IsNullOrEmpty(this.Value))
            {
                return new StringTrinket(string.Empty);
            }
            return new StringTrinket(this.Value);
        }

        /// <summary>
        /// Packs this object for serialization.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedTimePickerItem
            {
                Value = this.Value,
                Prompt = this.Prompt,
                AllowEmpty = this.AllowEmpty
            };

            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Unpacks this object for deserialization.
        /// </summary>
        /// <param name="packed">The packed object.</param>
        /// <param name="context">The packing context.</param>
        public TimePickerItem(PackedTimePickerItem packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.Value = packed.Value;
            this.Prompt = packed.Prompt;
            // AllowEmpty is packed itself rather than read from the template, so the restored item
            // keeps the flag it was built with.
            this.AllowEmpty = packed.AllowEmpty;
        }
    }
}
