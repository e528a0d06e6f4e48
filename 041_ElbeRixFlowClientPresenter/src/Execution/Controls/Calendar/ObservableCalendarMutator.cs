/*
 * Wraps a calendar mutator so that structural changes are announced after the inner call finishes.
 * An added or deleted row publishes its id. Filter changes, sorting changes and deleting the
 * selected rows publish a refresh-all signal. Selection, styling, day choice and scanned values
 * pass straight through without any signal. CalendarGroup subscribes to the row publishers to keep
 * its selector list in step.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	internal class ObservableCalendarMutator : ICalendarMutator
	{
		private readonly ICalendarMutator _inner;
		private readonly IPublisher<GridRowId> _rowAddedPublisher;
		private readonly IPublisher<GridRowId> _rowDeletedPublisher;
		private readonly IPublisher _refreshAllPublisher;

		public ObservableCalendarMutator(
			ICalendarMutator inner,
			IPublisher<GridRowId> rowAddedPublisher,
			IPublisher<GridRowId> rowDeletedPublisher,
			IPublisher refreshAllPublisher)
		{
			_inner = inner;
			_rowAddedPublisher = rowAddedPublisher;
			_rowDeletedPublisher = rowDeletedPublisher;
			_refreshAllPublisher = refreshAllPublisher;
		}

		public async Task AddRow(GridRowId rowId)
		{
			// Publishes only after the inner add completes, so subscribers see the row already
			// present. If the inner call throws, nothing is published.
			await _inner.AddRow(rowId);
			_rowAddedPublisher.Publish(rowId);
		}

		public async Task ChangeFilter(string filter)
		{
			await _inner.ChangeFilter(filter);
			_refreshAllPublisher.Publish();
		}

		public async Task ChangeSorting(IMaybe<GridSorting> sorting)
		{
			await _inner.ChangeSorting(sorting);
			_refreshAllPublisher.Publish();
		}

		/// <summary>
		/// Deletion is synchronous, so the row id is published right after the inner call returns.
		/// </summary>
		public void DeleteRow(GridRowId rowId)
		{
			_inner.DeleteRow(rowId);
			_rowDeletedPublisher.Publish(rowId);
		}

		public void DeleteSelectedRows()
		{
			_inner.DeleteSelectedRows();
			_refreshAllPublisher.Publish();
		}

		public void SelectAllRows()
		{
			_inner.SelectAllRows();
		}

		public void DeselectAllRows()
		{
			_inner.DeselectAllRows();
		}

		public Task UpdateRowStyle(GridRowId rowId)
		{
			return _inner.UpdateRowStyle(rowId);
		}

		public void SetSelected(GridRowId rowId, bool selected)
		{
			_inner.SetSelected(rowId, selected);
		}

		/// <summary>
		/// No signal is published here; CalendarGroup reloads its rows through the date picker's
		/// Refresh callback instead.
		/// </summary>
		public Task SetSelectedDay(Day day)
		{
			return _inner.SetSelectedDay(day);
		}

		public void HandleScannedValue(string value, Action onMatch, Action onNoMatch)
		{
			_inner.HandleScannedValue(value, onMatch, onNoMatch);
		}
	}
}
