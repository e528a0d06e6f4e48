/*
 * Grid column whose cells pick from a list of rows produced by the template's row source
 * expression, with text and keys taken from further template expressions. Columns without
 * dependency columns build one list on first use and share it with every cell; dependent columns
 * build a list per row and rebuild it through Recalculate. Saved values are entry keys, which
 * CreateTypedCell later matches back to entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public class ValueListColumn : GridColumn<ValueListCell>, IDependentColumn, IWritableColumn, ICanBePacked
	{
		/// <summary>
		/// Cached shared list, built only when the column has no dependency columns; it starts null
		/// after unpacking and is rebuilt on first use.
		/// </summary>
		private ValueList globalValueList;

		public ValueListColumn(ValueListColumnTemplate template, string languageCode, ITrinketSpace trinketSpace)
			: base(template, languageCode, trinketSpace)
		{}

		public ValueListColumnTemplate ValueListColumnTemplate { get { return (ValueListColumnTemplate)Template; } }
		public bool IsEditableForNew { get { return ((ValueListColumnTemplate)this.Template).EditableForNew; } }

		private ValueList CreateValueList(ITrinketSpace rowTrinkets, bool global)
		{
			TableTrinket table = TrinketConvert.Convert<TableTrinket>(ValueListColumnTemplate.RowSourceExpression.ResolveToTrinket(rowTrinkets));
			using (var reader = table.GetReader())
			{
				// The text and key lambdas ignore r and resolve against this space, which follows
				// the reader's current row, so the sequence has to be enumerated inside the using
				// block; ValueList's constructor does that with ToList.
				ITrinketSpace space = reader.ToRowTrinketSpace(table.FieldNames, rowTrinkets);
				return ValueList.FromEnumerable(
					reader.ToRecordTrinkets(table.FieldNames),
					r => r,
					r => ValueListColumnTemplate.RowTextExpression.ResolveToString(space),
					(r, i) => ValueListColumnTemplate.KeyExpressionOrNull != null ? ValueListColumnTemplate.KeyExpressionOrNull.ResolveToString(space) : i.ToString(),
					global);
			}
		}

		protected override ValueListCell CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace rowTrinkets)
		{
			if (row.CanCalculateValue(this))
			{
				// The shared list comes from the first row's trinkets that reach this point, and
				// later rows reuse it unchanged.
				var valueList = this.CanUseGlobalValueList ? this.GetOrCreateGlobalValueList(rowTrinkets) : this.CreateValueList(rowTrinkets, false);
				return new ValueListCell(valueList, sourceValueOrNull, row);
			}
			else
			{
				// A row that cannot calculate the value yet gets a cell with no list and no
				// selection, so HasValue is false.
				return new ValueListCell(null, null, row);
			}
		}

		private bool CanUseGlobalValueList { get { return !this.DependencyColumnIdentities.Any(); } }

		private ValueList GetOrCreateGlobalValueList(ITrinketSpace trinkets)
		{
			if (globalValueList == null) globalValueList = CreateValueList(trinkets, true);
			return globalValueList;
		}

		public IEnumerable<Guid> DependencyColumnIdentities { get { return ValueListColumnTemplate.DependencyColumnIdentities; } }
		/// <summary>
		/// Builds a fresh per-row list; Update keeps the current key when the new list still
		/// contains it.
		/// </summary>
		public void Recalculate(ITrinketSpace trinkets, Guid rowId) { this[rowId].Update(CreateValueList(trinkets, false)); }
		/// <summary>
		/// Clears both the list and the selection of that row's cell.
		/// </summary>
		public void Reset(Guid rowId) { this[rowId].Update(null); }

		public string SaveValue(Guid rowId)
		{
			return this[rowId].SelectedEntryKeyOrNull;
		}

		#region ICanBePacked

		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			// Packing adds nothing column-specific and forwards to Pack on this column.
			return this.Pack(packingContext);
		}

		public ValueListColumn(PackedGridColumn packed, PackingContext context)
			: base(packed, context) { }

		#endregion
	}
}
