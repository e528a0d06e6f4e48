using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// 	This class represents a currently running interaction for a <see cref="DatePickerItemTemplate" />, containing the
	/// 	user's selected value and the information that the template originally contained.
	/// </summary>
	public class DatePickerItem : InputInteractionItem, ICanBePacked
	{
		public DatePickerItem(DatePickerItemTemplate template, string prompt, DateTime value, IInteractionItemHabitat habitat)
			: base(template,  habitat)
		{
			Prompt = prompt;
			Value = value;
			AllowEmpty = template.AllowEmpty;
		}

		/// <summary>
		/// 	Gets the item prompt.
		/// </summary>
		/// <value>The item prompt.</value>
		public string Prompt { get;  private set; }

		/// <summary>
		/// 	Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public DateTime Value { get; set; }

		/// <summary>
		/// 	Gets or sets a value indicating whether empty value is allowed. Designates a suppressable date picker (If we remove the only one)
		/// </summary>
		/// <value><c>true</c> if allowed empty value; otherwise, <c>false</c>.</value>
		public bool AllowEmpty { get; private set; }

		/// <summary>
		/// 	Converts the item to a trinket.
		/// </summary>
		/// <param name="trinkets">The trinket space.</param>
		/// <param name="context">The context.</param>
		/// <returns>
		/// 	The trinket.
		/// </returns>
		protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
			// An unset date (default DateTime) becomes an empty string only when AllowEmpty is
			// set; otherwise the default date itself is output.
			if (Value == default(DateTime)&&AllowEmpty)return new StringTrinket(string.Empty);
			return new DateTimeTrinket(Value);
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			// The date is written with the invariant culture so the Parse in the unpacking
			// constructor reads it back regardless of device locale.
			return new PackedDatePickerItem{Value = this.Value.ToString(CultureInfo.InvariantCulture), Prompt = this.Prompt, AllowEmpty = this.AllowEmpty}.WithParent(base.Pack(packingContext));
		}
		public DatePickerItem(PackedDatePickerItem packed, PackingContext packingContext):base(packed.Parent, packingContext)
		{
			// Must use the same invariant culture as Pack; a culture-specific parse could swap day
			// and month or fail.
			Value = DateTime.Parse(packed.Value, CultureInfo.InvariantCulture);
			Prompt = packed.Prompt;
			AllowEmpty = packed.AllowEmpty;
		}
	}
}
