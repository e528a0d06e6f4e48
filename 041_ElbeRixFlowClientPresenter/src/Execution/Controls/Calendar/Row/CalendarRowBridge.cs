/*
 * Ties one row id to the calendar querist and mutator, so that a row presenter can ask
 * row-specific questions without knowing the id.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
	internal class CalendarRowBridge : ICalendarRowQuerist, ICalendarRowMutator
	{
		public CalendarRowBridge(GridRowId rowId, ICalendarQuerist querist, ICalendarMutator mutator)
		{
			RowId = rowId;
			Querist = querist;
			Mutator = mutator;
		}

		public GridRowId RowId { get; }
		public ICalendarQuerist Querist { get; }
		public ICalendarMutator Mutator { get; }

		public ValueTask<string> LargeText()
		{
			return Querist.LargeTextOfRow(RowId);
		}

		public ValueTask<string> SmallText()
		{
			return Querist.SmallTextOfRow(RowId);
		}

		/// <summary>
		/// The colour is looked up as if in table view mode, whatever mode is active.
		/// </summary>
		public IMaybe<ColorCode> Color()
		{
			return Querist.ColorForRow(GridViewMode.Table, RowId);
		}

		public GridRowId Row()
		{
			return RowId;
		}

		public GridInstanceId InstanceId()
		{
			return Querist.InstanceIdentifier();
		}

		public bool CanDelete()
		{
			return Querist.IsDeletable(RowId);
		}

		/// <summary>
		/// Deletes the id passed in rather than RowId; CalendarRowPresenter passes Row(), which is
		/// this bridge's RowId.
		/// </summary>
		public void DeleteRow(GridRowId rowId)
		{
			Mutator.DeleteRow(rowId);
		}
	}
}
