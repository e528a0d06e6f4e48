/*
 * Read-only grid cell whose trinket changes only through the internal Update, which stores the
 * trinket and then calls CascadeUpdate(false). Merges and value copies do nothing, so a reload
 * never writes into it. A null trinket means no value: ValueOrNull and DisplayText are null and
 * HasValue is false.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ComputedCell : GridCell
    {
		internal ComputedCell(Trinket valueOrNull, GridRow row, GridColumn column)
			: base(row, column)
		{
			value = valueOrNull;
		}

		public override T Accept<T>(IGridCellVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		public override Task MergeFrom(GridCell predecessor)
		{
			return Task.CompletedTask;
		}

		public override Task TakeValueFrom(GridCell gridCell)
		{
			return Task.CompletedTask;
		}

		public override bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		private Trinket value;

		public string ValueOrNull
		{
			get
			{
				// ?. turns a null trinket into a null string instead of throwing.
				return value?.ToString();
			}
		}

		internal Task Update(Trinket newValue)
		{
			this.value = newValue;
			return CascadeUpdate(false);
		}

		public override bool HasValue
		{
			get
			{
				return ValueOrNull != null;
			}
		}

		public override string DisplayText
		{
			get
			{
				return ValueOrNull;
			}
		}

		public override ValueTask<Trinket> ToTrinket(bool forOutput)
		{
			// Wraps null when the cell has no trinket.
			return new ValueTask<Trinket>(value);
		}
    }
}
