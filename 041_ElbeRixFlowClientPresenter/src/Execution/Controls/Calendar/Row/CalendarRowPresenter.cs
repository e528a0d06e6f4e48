/*
 * Presenter for one calendar row. It hands the row colour to the view when initialized and loads
 * the large and small texts when started. It opens the row in a detail editor built by the
 * supplied factory, and asks for confirmation before deleting.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
	internal class CalendarRowPresenter : ControlPresenter<ICalendarRowView>, ICalendarRowPresenter
	{
		private readonly ICalendarStrings _strings;
		private readonly ICalendarRowQuerist _querist;
		private readonly ICalendarRowMutator _mutator;
		
		private readonly Action<GridInstanceId, GridRowId, IGridDetailPresenter> _openRowAction;
		private readonly Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> _createDetailPresenter;

		public CalendarRowPresenter(
			ICalendarRowQuerist querist,
			ICalendarRowMutator mutator,
			Action<GridInstanceId, GridRowId, IGridDetailPresenter> openRowAction,
			Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
			ICalendarStrings strings)
		{
			_strings = strings;
			_querist = querist;
			_mutator = mutator;
			_openRowAction = openRowAction;
			_createDetailPresenter = createDetailPresenter;
			// The commands are created once here, so the view binds to the same instances for the
			// presenter's whole life.
			OnStarted = new UICommand(Started);
			OnOpenRow = new UICommand(OpenRow);
			OnDeleteRow = new ActionStartableCommand<IDialogViewer>(DeleteRow);
		}

		public IUICommand OnStarted { get; }
		public IUICommand OnOpenRow { get; }
		public IStartableCommand<IDialogViewer> OnDeleteRow { get; }

		public override void Initialize(ICalendarRowView view)
		{
			view.Initialize(_querist.Color());
		}

		/// <summary>
		/// The two texts are awaited one after the other, then posted to the view in a single call.
		/// </summary>
		private async Task Started()
		{
			var large = await _querist.LargeText();
			var small = await _querist.SmallText();
			View.Post(v => v.Started(large, small));
		}

		/// <summary>
		/// The detail presenter for the existing row is built and awaited first; only then is the
		/// open action called with the instance id, row id and that presenter.
		/// </summary>
		private async Task OpenRow()
		{
			_openRowAction(
				_querist.InstanceId(),
				_querist.Row(),
				await _createDetailPresenter(_querist.Row(), GridDetailEditorKind.ExistingRow));
		}

		/// <summary>
		/// A row that cannot be deleted shows no dialog. On confirm, the row is deleted through the
		/// mutator; under CalendarGroup that mutator publishes the deletion so the row selector is
		/// removed. Cancel does nothing.
		/// </summary>
		private void DeleteRow(IDialogViewer dialogViewer)
		{
			if (_querist.CanDelete())
			{
				dialogViewer.ShowQuestionDialog(
					_strings.DeleteRow,
					_strings.ConfirmDeleteRow,
					true,
					_strings.Delete,
					_strings.Cancel,
					() => _mutator.DeleteRow(_querist.Row()),
					() => { },
					true);
			}
		}
	}
}
