/*
 * Represents one grid cell whose value is chosen from a ValueList, tracking the selected entry by
 * reference and exposing it by key for saving. The owning ValueListColumn supplies the list when
 * the cell is created and swaps it through Update when dependencies change, keeping the old key
 * where the new list still has it.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public class ValueListCell : GridCell
	{
		private ValueListEntry selection;
		private ValueList _valueListOrNull;

		internal ValueListCell(ValueList valueListOrNull, string selectedValueOrNull, GridRow row)
			: base(row)
		{
			this.ValueListOrNull = valueListOrNull;
			// Falls back to the first entry when the key is null or not found; for example, a
			// saved key "7" absent from a list keyed "0".."2" selects entry "0". With no list or
			// an empty list the selection stays null.
			this.selection = ValueListOrNull?.EntryForKeyOrNull(selectedValueOrNull) ?? ValueListOrNull?.FirstOrDefault();
		}

		public override bool IsReadOnly { get { return !IsEditable; } }

		public ValueList ValueListOrNull { get => _valueListOrNull; private set => _valueListOrNull = value; }
		/// <summary>
		/// Every assignment, including those made by Update and SelectedEntryKeyOrNull, calls
		/// CascadeUpdate(true) after storing the entry.
		/// </summary>
		public ValueListEntry SelectedEntryOrNull { get { return selection; } set { selection = value; CascadeUpdate(true); } }
		public string SelectedEntryKeyOrNull { get { return SelectedEntryOrNull?.Key; } set { SelectedEntryOrNull = ValueListOrNull?.EntryForKeyOrNull(value); } }

		internal void Update(ValueList newValueList)
		{
			var selectedKeyOrNull = SelectedEntryOrNull?.Key;
			ValueListOrNull = newValueList;
			// Unlike the constructor, a key missing from the new list leaves the selection null
			// rather than taking the first entry, and a null list clears it.
			SelectedEntryOrNull = ValueListOrNull?.EntryForKeyOrNull(selectedKeyOrNull);
		}

		public override bool HasValue { get { return SelectedEntryOrNull != null; } }
		private ValueListColumn ValueListColumn { get { return (ValueListColumn)Column; } }
		public override string DisplayText { get { return SelectedEntryOrNull?.DisplayText; } }

		/// <summary>
		/// Reduces to "not EditableForNew, or the row was added": with EditableForNew set, only
		/// added rows can be edited.
		/// </summary>
		public bool IsEditable { get { return !this.ValueListColumn.ValueListColumnTemplate.EditableForNew || this.ValueListColumn.ValueListColumnTemplate.EditableForNew && IsAddedRow; } }
		internal override Trinket ToTrinket(bool forOutput)
		{
			if (!HasValue) throw new ProgrammerSanityException(@"No entry selected.");
			// Entries built by ValueListColumn hold RecordTrinket values, so the cast relies on
			// that source.
			var r = (RecordTrinket)SelectedEntryOrNull.Value;
			if (ValueListColumn.ValueListColumnTemplate.SelectKey)
				return ValueListColumn.ValueListColumnTemplate.KeyExpressionOrNull.ResolveToTrinket(new RecordTrinketSpace(r));
			else
				return r;
		}
	}
}
