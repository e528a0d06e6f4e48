/*
 * Grid column of CheckboxCells. It parses source strings into booleans, orders rows by display
 * value, packs itself and writes a row's value back as text. Besides the template constructor, it
 * can be rebuilt from a PackedGridColumn or from a checkbox column container, each with a
 * PackingContext.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class CheckboxColumn : GridColumn<CheckboxCell>, ICanBePacked, IWritableColumn, ITypeConvertable
    {
		public CheckboxColumn(InputColumnTemplate template, string title)
			: base(template, title)
		{
		}

		protected override ValueTask<CheckboxCell> CreateTypedCell(GridRow row, string sourceValueOrNull, ITrinketSpace trinkets)
		{
			// A null source becomes an empty string trinket, so it goes through the same
			// conversion check.
			var trinket = StringTrinket.Create(sourceValueOrNull ?? "");
			var canConvertToBool = TrinketConvert.CanConvert<BooleanTrinket>(trinket);
			// Short-circuiting keeps ConvertToBooleanTrinket from running on text that cannot
			// convert; such text, for example "maybe", yields false.
			var boolVal = canConvertToBool && TrinketConvert.ConvertToBooleanTrinket(trinket).Value;
			return new ValueTask<CheckboxCell>(new CheckboxCell(row, this, boolVal));
		}

		public override IComparer<GridRow> CreateRowComparer()
		{
			return new DisplayValueComparer(Identity);
		}

		public override T Accept<T>(IGridColumnVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			// The explicit member forwards to the Pack call on this column, so ICanBePacked
			// callers and direct callers share one packing path.
			return this.Pack(packingContext);
		}

		public CheckboxColumn(PackedGridColumn packed, PackingContext context)
			: base(packed, context)
		{
		}

		internal CheckboxColumn(TypeConverters.Containers.CheckboxColumnContainer container, PackingContext context)
			: base(container, context)
		{
		}

		public bool IsEditable
		{
			get
			{
				// Unchecked cast to InputColumnTemplate, the same kind of cast IsEditableForNew
				// makes.
				return ((InputColumnTemplate)Template).IsEditable;
			}
		}

		public bool IsEditableForNew
		{
			get
			{
				return ((InputColumnTemplate)Template).EditableForNew;
			}
		}

		public string SaveValue(Guid rowId)
		{
			// Writes the row cell's bool as "True" or "False".
			return this[rowId].Value.ToString();
		}
	}
}
