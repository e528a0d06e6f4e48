/*
 * Pairs a row presenter with its row id, so CalendarGroup can find the row by id, and sends any
 * mapper to its calendar-row case.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
	public class CalendarRowSelector : IControlSelector
	{
		private readonly ICalendarRowPresenter _presenter;

		public CalendarRowSelector(GridRowId rowId, ICalendarRowPresenter presenter)
		{
			_presenter = presenter;
			RowId = rowId;
		}

		public GridRowId RowId { get; }

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.CalendarRow(_presenter);
		}
	}
}
