/*
 * Builds one control group that lists a calendar date picker and, if the querist reports blurbs, a
 * blurbs panel, followed by all controls of an embedded grid group. The date picker sits at
 * position 0, the blurbs panel at 1 when present, and the grid starts after them. When the date
 * picker's change callback runs, it first publishes a blurbs refresh and then reports one entry
 * replaced at the grid's start position.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	public class CalendarGridGroup : IControlGroup
	{
		/// <summary>
		/// Position of the grid's first selector when both the date picker and the blurbs panel
		/// come before it.
		/// </summary>
		private const int GridIndex = 2;
		private readonly IReadOnlyList<IControlSelector> _members;
		private readonly IControlGroup _controlGroup;

		public static CalendarGridGroup Create(
			ICalendarQuerist querist,
			ICalendarMutator mutator,
			IControlPresenterFactory presenterFactory,
			Guid controlGroupId,
			IGridViewModeProvider viewModeProvider,
			IControlGroupUpdateReceiver updateReceiver,
			IControlCompletedListener controlCompletedListener,
			IFeedbackService errorFeedbackService,
			Receiver valueChangedSubscribable,
			Action controlValueChangedAction)
		{
			var hasBlurbs = querist.HasBlurbs();
			// Example: with blurbs the grid starts at 2; without them it starts at 2 - 1 = 1,
			// right after the date picker.
			var gridIndex = GridIndex - (hasBlurbs ? 0 : 1);
			var members = new List<IControlSelector>();
			var loadMask = new ObservableLoadMask();
			var blurbsRefreshSubscribable = new ReceiverAsync();

			var datePickerQuerist = new CalendarDatePickerBridge(querist, mutator);
			var datePickerPresenter = presenterFactory.CreateCalendarDatePickerPresenter(
				datePickerQuerist,
				datePickerQuerist,
				loadMask,
				async () =>
				{
					await blurbsRefreshSubscribable.Publish();
					// The arguments 1, 1 report one entry removed and one added at gridIndex, so
					// the view redraws the grid in place.
					updateReceiver.Update(controlGroupId, gridIndex, 1, 1);
				},
				valueChangedSubscribable,
				blurbsRefreshSubscribable);
			members.Add(new CalendarDatePickerSelector(datePickerPresenter));
			
			if (hasBlurbs)
			{
				members.Add(new CalendarBlurbsSelector(
					presenterFactory.CreateCalendarBlurbsPresenter(
						new CalendarBlurbsBridge(querist),
						blurbsRefreshSubscribable)));
			}

			// The grid group gets the same gridIndex that the date picker callback reports updates
			// at.
			var gridGroup = GridGroup.Create(
				controlGroupId,
				presenterFactory,
				querist,
				mutator,
				viewModeProvider,
				updateReceiver,
				controlCompletedListener,
				errorFeedbackService,
				Actually.No<ISubscribable>(),
				controlValueChangedAction,
				gridIndex);

			return new CalendarGridGroup(members, gridGroup);
		}

		private CalendarGridGroup(IReadOnlyList<IControlSelector> selectors, IControlGroup gridGroup)
		{
			_controlGroup = gridGroup;
			_members = selectors;
		}

		/// <summary>
		/// The group's own selectors come first, then the grid group's selectors, which are read
		/// again on each enumeration. This order matches the positions used in update reports.
		/// </summary>
		public IEnumerable<IControlSelector> ControlSelectors()
		{
			foreach (var member in _members)
			{
				yield return member;
			}

			foreach (var member in _controlGroup.ControlSelectors())
			{
				yield return member;
			}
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
