/*
 * Models a checkbox input whose boolean answer reaches the flow as a boolean trinket. A template
 * can require the box to be checked, which gates acceptance unless the item is hidden.
 * InitialValue records the starting state, so on reload ValueMerger can decide, by the template's
 * strategy, whether the user's change carries over. Packing and container conversion both restore
 * Value and Prompt, taking InitialValue from the stored value.
 */
using ElbeRix.Flow.Engine.Context;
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
	public class CheckBoxItem : InputInteractionItem, ICanBePacked, ITypeConvertable
	{
		public CheckBoxItemTemplate Template => (CheckBoxItemTemplate)base.Template;

		public bool MustBeChecked => Template.MustBeChecked;

		public CheckBoxItem(CheckBoxItemTemplate template, string prompt, bool value, bool hidden,
			IInteractionItemHabitat habitat) : base(template, hidden, habitat)
		{
			Prompt = prompt;
			Value = InitialValue = value;
		}

		public string Prompt { get; private set; }
		public bool InitialValue { get; private set; }
		public bool Value { get; set; }

		public override Task MergeFrom(InteractionItem predecessor)
		{
			if (predecessor is CheckBoxItem checkbox)
			{
				// Passes the predecessor's initial and current values plus this item's own initial
				// value. If the predecessor is not a checkbox, Value stays at this item's initial
				// value.
				Value = ValueMerger.Merge(checkbox.InitialValue, checkbox.Value, InitialValue, Template.ReloadMergeStrategy);
			}

			return Task.CompletedTask;
		}

		protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
			return Task.FromResult((Trinket)BooleanTrinket.Get(Value));
		}

		public override bool IsOutputAcceptable
		{
			get
			{
				if (Hidden)
					return true;
				// A visible required box is acceptable only when checked; an unchecked one blocks
				// output.
				return !Template.MustBeChecked || Value;
			}
		}

		public override ValueTask Restore(Trinket value)
		{
			// A required checkbox ignores the restored value and keeps its current Value.
			if (!Template.MustBeChecked)
				Value = value.ConvertToBooleanTrinket().Value;
			return new ValueTask();
		}

		public override T Accept<T>(IInteractionItemVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// A checkbox holds no files, so this yields nothing.
		/// </summary>
		public override IAsyncEnumerable<Treasure> FindTreasures()
		{
			return AsyncEnumerable.Empty<Treasure>();
		}

		/// <summary>
		/// Declared with new, so it hides the base Pack; a call through a base-type reference runs
		/// the base version instead.
		/// </summary>
		public new PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCheckBoxItem
			{
				Value = Value,
				Prompt = Prompt
			}.WithParent(base.Pack(packingContext));
		}


		/// <summary>
		/// The packed form carries no InitialValue, so it takes the stored value here, as in the
		/// container form below.
		/// </summary>
		public CheckBoxItem(PackedCheckBoxItem packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Value = InitialValue = packed.Value;
			Prompt = packed.Prompt;
		}


		public CheckBoxItem(CheckBoxItemContainer container, PackingContext context) : base(container.Parent, context)
		{
			Value = container.Value;
			Prompt = container.Prompt;
			InitialValue = container.Value;
		}
	}
}
