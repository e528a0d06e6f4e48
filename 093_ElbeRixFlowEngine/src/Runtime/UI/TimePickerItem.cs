/*
 * Holds a time-of-day answer as an "H:mm" or "HH:mm" string. The constructor normalises a supplied
 * value, or falls back to empty or the current local time, and records the result as InitialValue
 * as well as Value. MergeFrom later passes a predecessor's InitialValue and Value, plus this
 * item's freshly built Value, to ValueMerger under the template's reload strategy. ToTrinket
 * exposes Value as a string trinket. Pack and the two unpacking constructors carry Value, Prompt
 * and AllowEmpty through persistence, and only the container path carries InitialValue separately.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// An <see cref="InteractionItem"/> representing a time picker.
	/// </summary>
	public class TimePickerItem : InputInteractionItem, ICanBePacked, ITypeConvertable
	{
		public TimePickerItem(TimePickerItemTemplate template, string prompt, string value, bool hidden, IInteractionItemHabitat habitat)
			: base(template, hidden, habitat)
		{
			Prompt = prompt;
			AllowEmpty = template.AllowEmpty;

			// Matches an hour from 0 to 23 with an optional leading zero, a ':' or '.' separator,
			// and minutes 00 to 59. For example "7.05" and "23:59" match, while "24:00" and "7:5"
			// do not. A null value throws from IsMatch.
			const string TIME_PATTERN = "^(?:0?[0-9]|1[0-9]|2[0-3])(:|\\.)[0-5][0-9]$";
			Regex rgx = new Regex(TIME_PATTERN);
			if (rgx.IsMatch(value)) // standard case where the value is correct
			{
				// Only the separator is rewritten, so "7.05" becomes "7:05" and a single-digit
				// hour keeps its single digit.
				value = value.Replace('.', ':');
				Value = value;
			}
			else // the value is not a valid time, so fall back to empty or the current time
			{
				if (AllowEmpty)
				{
					Value = string.Empty;
				}
				else
				{
					DateTime time = DateTime.Now;
					time = time.ToLocalTime();
					// The invariant culture with "HH:mm" gives a zero-padded 24-hour time such as
					// "09:05".
					Value = time.ToString("HH:mm", CultureInfo.InvariantCulture);
				}
			}
			// Captured after normalisation or fallback, so later merges compare against the value
			// the picker actually showed, not the raw input.
			InitialValue = Value;
		}

		public string Prompt { get; private set; }

		public string Value { get; set; }

		public string InitialValue { get; private set; }

		public bool AllowEmpty { get; private set; }

		public override Task MergeFrom(InteractionItem predecessor)
		{
			if (predecessor is TimePickerItem predecessorTP)
			{
				// This item's Value still equals its own InitialValue and acts as the newly loaded
				// value. With KeepMyChanges, a predecessor loaded at "08:00" and edited to
				// "09:30", merged with a new load of "10:00", gives "09:30". InitialValue is not
				// updated by the merge.
				Value = ValueMerger.Merge(predecessorTP.InitialValue, predecessorTP.Value, Value,
					Template.ReloadMergeStrategy);
			}

			return Task.CompletedTask;
		}

		protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
			return Task.FromResult((Trinket)StringTrinket.Create(Value));
		}

		/// <summary>
		/// A hidden or optional picker always passes. Otherwise only a non-empty Value passes, so
		/// one cleared through the public setter fails.
		/// </summary>
		public override bool IsOutputAcceptable => AllowEmpty || !string.IsNullOrEmpty(Value) || Hidden;

		public override T Accept<T>(IInteractionItemVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		public override IAsyncEnumerable<Treasure> FindTreasures()
		{
			return AsyncEnumerable.Empty<Treasure>();
		}

		#region ICanBePacked, ITypeConvertable, and friends

		/// <summary>
		/// InitialValue is not packed, so the packed constructor restores it equal to Value.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedTimePickerItem
			{
				Value = Value,
				Prompt = Prompt,
				AllowEmpty = AllowEmpty
			}.WithParent(base.Pack(packingContext));
		}

		public TimePickerItem(PackedTimePickerItem packed, PackingContext context)
			: base(packed.Parent, context)
		{
			Value = InitialValue = packed.Value;
			Prompt = packed.Prompt;
			AllowEmpty = packed.AllowEmpty;
		}

		/// <summary>
		/// Unlike the packed constructor, this path restores InitialValue, so later merges compare
		/// against the original value rather than the restored one.
		/// </summary>
		internal TimePickerItem(TimePickerItemContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			Value = container.Value;
			Prompt = container.Prompt;
			AllowEmpty = container.AllowEmpty;
			InitialValue = container.InitialValue;
		}
		#endregion
	}
}
