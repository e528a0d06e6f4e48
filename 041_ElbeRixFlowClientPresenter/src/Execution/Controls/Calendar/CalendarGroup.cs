/*
 * Builds a calendar control group whose flat selector list is: the date picker, an optional blurbs
 * panel, one row selector per row id, then an optional adder. The supplied mutator is wrapped in
 * ObservableCalendarMutator, so rows added or deleted through it come back through receivers that
 * change the list in place. Each change is reported to the update receiver as a position, a
 * removed count and an added count. Choosing a day runs Refresh, which replaces every row
 * selector. The local functions hold on to the members list, so the list given to the constructor
 * keeps changing after Create returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	public class CalendarGroup : IControlGroup
	{
		/// <summary>
		/// Position of the first row when the date picker and blurbs panel come before it; without
		/// blurbs it is 1.
		/// </summary>
		private const int RowsIndex = 2;
		private IReadOnlyList<IControlSelector> Members { get; }

		public static CalendarGroup Create(
			ICalendarQuerist querist,
			ICalendarMutator mutator,
			IControlPresenterFactory presenterFactory,
			Guid controlGroupId,
			IControlGroupUpdateReceiver updateReceiver,
			ISubscribable dataChangeSubscribable,
			Action controlValueChangedAction)
		{
			var hasBlurbs = querist.HasBlurbs();
			var rowsIndex = RowsIndex - (hasBlurbs ? 0 : 1);
			var members = new List<IControlSelector>();
			var loadMask = new ObservableLoadMask();
			var blurbsRefreshSubscribable = new ReceiverAsync();
			var rowDeletedReceiver = new Receiver<GridRowId>();
			var rowAddedReceiver = new Receiver<GridRowId>();
			var refreshAllReceiver = new Receiver();
			var updateAdderEnablednessReceiver = new ReceiverAsync();
			// The parameter is reassigned so that every bridge built below, including row, detail,
			// date picker and adder bridges, goes through the observable wrapper.
			mutator = new ObservableCalendarMutator(
				mutator,
				rowAddedReceiver,
				rowDeletedReceiver,
				refreshAllReceiver);

			// Each detail presenter gets its own load mask, separate from the one shared by the
			// date picker and adder.
			async Task<IGridDetailPresenter> CreateDetailPresenter(GridRowId rowId, GridDetailEditorKind editorKind)
			{
				var detailLoadMask = new ObservableLoadMask();
				var gridDetailQuerist = await GridDetailBridge.Create(
					querist,
					mutator,
					rowId,
					detailLoadMask,
					controlValueChangedAction);
				return presenterFactory.CreateGridDetailPresenter(
					gridDetailQuerist,
					gridDetailQuerist,
					editorKind,
					detailLoadMask);
			}

			CalendarRowSelector MakeRowSelector(GridRowId rowId)
			{
				var rowQuerist = new CalendarRowBridge(rowId, querist, mutator);
				return new CalendarRowSelector(
					rowId,
					presenterFactory.CreateCalendarRowPresenter(
						rowQuerist,
						rowQuerist,
						CreateDetailPresenter));
			}

			void AddRow(GridRowId rowId)
			{
				// A new row goes after the last existing row, or at rowsIndex when there are none.
				// Example: with blurbs and rows at 2, 3 and 4, the new row lands at 5, ahead of
				// the adder.
				var lastRowIndex = members.LastIndexWhere(sel => sel is CalendarRowSelector);
				var addIndex = lastRowIndex == -1 ? rowsIndex : lastRowIndex + 1;
				members.Insert(addIndex, MakeRowSelector(rowId));
				updateReceiver.Update(controlGroupId, addIndex, 0, 1);
			}

			void RemoveRow(GridRowId rowId)
			{
				// An id not found leaves the list unchanged and sends no update.
				var removeIndex = members.FirstIndexWhere(
					selector => selector is CalendarRowSelector rowSelector && rowSelector.RowId == rowId);
				if (removeIndex != -1)
				{
					members.RemoveAt(removeIndex);
					updateReceiver.Update(controlGroupId, removeIndex, 1, 0);
				}
			}

			rowDeletedReceiver.Subscribe(RemoveRow);
			rowAddedReceiver.Subscribe(AddRow);

			async Task Refresh()
			{
				// Rows are counted before they are removed, so the update can report how many
				// left. Example: with blurbs and 3 rows, this sends (2, 3, 0), and later (2, 0, n)
				// for the n new rows.
				var existingRowCount = members.Count(m => m is CalendarRowSelector);
				members.RemoveAll(m => m is CalendarRowSelector);
				updateReceiver.Update(controlGroupId, rowsIndex, existingRowCount, 0);

				var newRows = querist.RowIds()
					.Select(MakeRowSelector)
					.ToList();
				members.InsertRange(rowsIndex, newRows);
				// The blurbs refresh is awaited after the new rows are in the list and before they
				// are announced.
				await blurbsRefreshSubscribable.Publish();
				updateReceiver.Update(controlGroupId, rowsIndex, 0, newRows.Count);

				// The adder's enabled state is re-checked only after the new rows are in place.
				await updateAdderEnablednessReceiver.Publish();
			}

			var datePickerQuerist = new CalendarDatePickerBridge(querist, mutator);
			var datePickerPresenter = presenterFactory.CreateCalendarDatePickerPresenter(
				datePickerQuerist,
				datePickerQuerist,
				loadMask,
				Refresh,
				dataChangeSubscribable,
				blurbsRefreshSubscribable);
			members.Add(new CalendarDatePickerSelector(datePickerPresenter));

			if (hasBlurbs)
			{
				members.Add(new CalendarBlurbsSelector(
					presenterFactory.CreateCalendarBlurbsPresenter(
						new CalendarBlurbsBridge(querist),
						blurbsRefreshSubscribable)));
			}

			// The first rows follow the date picker and optional blurbs, so they start at
			// rowsIndex, in the order RowIds returns them.
			members.AddRange(querist.RowIds().Select(MakeRowSelector).ToList());

			// The adder is added last, only when allowed. Because AddRow inserts after the last
			// row, the adder stays at the end.
			if (querist.AllowAdd())
			{
				var adderQuerist = new CalendarAdderBridge(querist, mutator);
				members.Add(new CalendarAdderSelector(
					presenterFactory.CreateCalendarAdderPresenter(
						adderQuerist,
						adderQuerist,
						loadMask,
						updateAdderEnablednessReceiver,
						CreateDetailPresenter)));
			}

			return new CalendarGroup(members);
		}

		private CalendarGroup(IReadOnlyList<IControlSelector> members)
		{
			Members = members;
		}

		public IEnumerable<IControlSelector> ControlSelectors()
		{
			return Members;
		}

		/// <summary>
		/// Always asks to be refreshed.
		/// </summary>
		public bool WantsRefresh()
		{
			return true;
		}
	}
}
