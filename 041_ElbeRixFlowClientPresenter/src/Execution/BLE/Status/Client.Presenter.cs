/*
 * Presenters for a client workflow UI: a Bluetooth LE status bar and device picker page, plus
 * controls for a two-option choice, a calendar "add entry" button, a list of calendar blurbs, and
 * a calendar date picker. Each presenter gets its data sources and callbacks through its
 * constructor, exposes command properties that the view invokes, and pushes results back with
 * View.Post. Several presenters subscribe to publishers in their constructors, and some route
 * those later updates through an IUIThreadRunner. The two bridges narrow a shared calendar querist
 * or mutator to the smaller interface one control needs. Each selector hands its presenter to the
 * matching method of an IControlMapper, so callers can pick a result per control kind.
 */
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Status {
	/// <summary>
	/// Holds the latest Bluetooth status, shows it when the view initializes, and forwards every
	/// later update from the subscriber to the view.
	/// </summary>
	public class  BleStatusBarPresenter : WorkflowStepPresenter<IBleStatusBarView>, IBleStatusBarPresenter, IWorkflowStepPresenter<IBleStatusBarView>, IWorkflowStepPresenter {
		/// <summary>
		/// Volatile because UpdateStatus writes it from the subscription callback, and Initialize
		/// reads it from a view action, so each read sees the newest reference.
		/// </summary>
		private volatile ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BluetoothUpdateData _status;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner _uiThreadRunner;

		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnInitialize
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnChangeDevice
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnRefresh
		{
			get;
		}

		public BleStatusBarPresenter(ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BluetoothUpdateData status, ElbeRix.Flow.Client.Presenter.Shared.ISubscribable<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BluetoothUpdateData> updateSubscriber, System.Action pickDevice, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner uiThreadRunner)
		{
			_status = status;
			_uiThreadRunner = uiThreadRunner;
			OnInitialize = new ActionStartableCommand(Initialize);
			OnChangeDevice = new ActionStartableCommand(pickDevice);
			// Refresh is a no-op command here; the status changes only through the subscription.
			OnRefresh = new ActionStartableCommand(() => { });
			// Subscribing at construction means updates that arrive before OnInitialize still land
			// in _status, so Initialize shows the newest value rather than the one passed to the
			// constructor.
			updateSubscriber.Subscribe(UpdateStatus);
		}

		private void UpdateStatus(ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BluetoothUpdateData status)
		{
			_status = status;
			// The posted action uses the status parameter, not the field, so each Update call
			// shows the value it was raised with even if a later update has already replaced
			// _status.
			_uiThreadRunner.Run(() => View.Post(v => v.Update(status)));
		}

		private void Initialize()
		{
			// The lambda reads _status when the view runs it, not when it is posted, so it picks
			// up any update that arrives in between.
			View.Post(v => v.Initialize(_status));
		}
	}
}
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary {
	/// <summary>
	/// Two-option control: Initialize reads both option texts and both selection flags from the
	/// querist synchronously, and the command writes the user's choice through the mutator.
	/// </summary>
	public class  BinaryPresenter : ControlPresenter<IBinaryView>, ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary.IBinaryPresenter, IControlPresenter<IBinaryView>, IControlPresenter {
		private readonly IBinaryQuerist _querist;
		private readonly IBinaryMutator _mutator;

		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand<bool> OnChangeSelectedState
		{
			get;
		}

		public BinaryPresenter(ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary.IBinaryQuerist querist, ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary.IBinaryMutator mutator)
		{
			_querist = querist;
			_mutator = mutator;
			OnChangeSelectedState = new ActionStartableCommand<bool>(ChangeSelectedState);
		}

		public override void Initialize(IBinaryView view)
		{
			// Both flags are passed as the querist reports them; nothing here forces exactly one
			// of them to be true.
			view.Initialize(_querist.OptionOneText(), _querist.IsOptionOne(), _querist.OptionTwoText(), _querist.IsOptionTwo());
		}

		private void ChangeSelectedState(bool optionOneSelected)
		{
			// The single bool is written as option one's value; no separate call is made for
			// option two.
			_mutator.SetOptionOneValue(optionOneSelected);
		}
	}
	public class  BinarySelector : ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlSelector {
		private readonly IBinaryPresenter _presenter;

		public BinarySelector(IBinaryPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlMapper<T> mapper)
		{
			// Visitor dispatch: the mapper's Binary overload decides what T is produced for this
			// control.
			return mapper.Binary(_presenter);
		}
	}
}
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder {
	/// <summary>
	/// Exposes the shared calendar querist and mutator as the narrower adder interfaces, forwarding
	/// each call.
	/// </summary>
	internal class  CalendarAdderBridge : ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder.ICalendarAdderQuerist, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder.ICalendarAdderMutator {
		private readonly ICalendarQuerist _querist;
		private readonly ICalendarMutator _mutator;

		public CalendarAdderBridge(ICalendarQuerist querist, ICalendarMutator mutator)
		{
			_querist = querist;
			_mutator = mutator;
		}

		public async System.Threading.Tasks.Task AddRow(ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId rowId)
		{
			await _mutator.AddRow(rowId);
		}

		public ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridInstanceId InstanceId()
		{
			return _querist.InstanceIdentifier();
		}

		public async System.Threading.Tasks.Task<bool> IsEnabled()
		{
			// Enabledness is computed fresh on each call from the currently selected day, so it
			// follows day changes without any cached state.
			var readOnly = await _querist.IsReadOnlyDay(_querist.SelectedDay());
			return !readOnly;
		}

		public ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId NewRowId()
		{
			return _querist.NewRowId();
		}
	}
	/// <summary>
	/// Button that adds a new grid row for the selected calendar day and opens it in a detail
	/// editor, enabled only while that day is not read-only.
	/// </summary>
	public class  CalendarAdderPresenter : ControlPresenter<ICalendarAdderView>, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder.ICalendarAdderPresenter, IControlPresenter<ICalendarAdderView>, IControlPresenter {
		private readonly ICalendarAdderQuerist _querist;
		private readonly ICalendarAdderMutator _mutator;
		private readonly ICalendarStrings _strings;
		/// <summary>
		/// Callback that shows an opened row, given the grid instance, the row id and the detail
		/// presenter built for it.
		/// </summary>
		private readonly System.Action<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridInstanceId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.IGridDetailPresenter> _openRowAction;
		/// <summary>
		/// Factory for the detail presenter of a row; Clicked always asks for the NewRow editor
		/// kind.
		/// </summary>
		private readonly System.Func<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.GridDetailEditorKind, System.Threading.Tasks.Task<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.IGridDetailPresenter>> _createDetailPresenter;

		public ElbeRix.Flow.Client.Presenter.Shared.IUICommand OnStarted
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnClicked
		{
			get;
		}

		public CalendarAdderPresenter(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder.ICalendarAdderQuerist querist, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder.ICalendarAdderMutator mutator, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.ICalendarStrings strings, ElbeRix.Flow.Client.Presenter.Shared.ILoadMask loadMask, ElbeRix.Flow.Client.Presenter.Shared.ISubscribableAsync updateEnablednessSubscribable, System.Action<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridInstanceId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.IGridDetailPresenter> openRowAction, System.Func<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridRowId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.GridDetailEditorKind, System.Threading.Tasks.Task<ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.IGridDetailPresenter>> createDetailPresenter)
		{
			OnStarted = new UICommand(Started);
			// The click runs inside the load mask because it awaits several steps: the enabled
			// check, adding the row, and building the detail presenter.
			OnClicked = new UICommand(Clicked).InLoadMask(loadMask);
			_querist = querist;
			_mutator = mutator;
			_strings = strings;
			_openRowAction = openRowAction;
			_createDetailPresenter = createDetailPresenter;
			// Each publish re-queries IsEnabled and posts the result, keeping the button state in
			// step with the selected day.
			updateEnablednessSubscribable.Subscribe(UpdateEnabledness);
		}

		public override void Initialize(ICalendarAdderView view)
		{
			view.Initialize(_strings.NewEntryText);
		}

		private async System.Threading.Tasks.Task Started()
		{
			var enabled = await _querist.IsEnabled();
			View.Post(v => v.Started(enabled));
		}

		private async System.Threading.Tasks.Task UpdateEnabledness()
		{
			var enabled = await _querist.IsEnabled();
			View.Post(v => v.UpdateEnabledness(enabled));
		}

		private async System.Threading.Tasks.Task Clicked()
		{
			// Checked again at click time, so a click that arrives after the day became read-only,
			// but before the view caught up, adds nothing.
			if (!await _querist.IsEnabled())
			{
				return;
			}
			// A fresh row id is taken before the row exists. The row must be added before its
			// NewRow detail presenter is created, and the view is opened only after both finish.
			var rowId = _querist.NewRowId();
			await _mutator.AddRow(rowId);
			var instanceId = _querist.InstanceId();
			var detailPresenter = await _createDetailPresenter(rowId, ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.GridDetailEditorKind.NewRow);
			_openRowAction(instanceId, rowId, detailPresenter);
		}
	}
	public class  CalendarAdderSelector : ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlSelector {
		public ICalendarAdderPresenter Presenter
		{
			get;
		}

		public CalendarAdderSelector(ICalendarAdderPresenter presenter)
		{
			Presenter = presenter;
		}

		public T Select<T>(ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlMapper<T> mapper)
		{
			return mapper.CalendarAdder(Presenter);
		}
	}
}
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs {
	/// <summary>
	/// Read-only view of the selected day's blurbs, forwarded from the calendar querist.
	/// </summary>
	internal class  CalendarBlurbsBridge : ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs.ICalendarBlurbsQuerist {
		private readonly ICalendarQuerist _querist;

		public CalendarBlurbsBridge(ICalendarQuerist querist)
		{
			_querist = querist;
		}

		public System.Threading.Tasks.ValueTask<int> NumberOfBlurbs()
		{
			return _querist.NumberOfDayBlurbs();
		}

		public System.Threading.Tasks.ValueTask<string> TextOfBlurb(int index)
		{
			return _querist.TextOfDayBlurb(index);
		}

		public System.Threading.Tasks.ValueTask<string> TitleOfBlurb(int index)
		{
			return _querist.TitleOfDayBlurb(index);
		}
	}
	/// <summary>
	/// Shows the list of blurbs (title and text pairs) for the calendar and rebuilds it each time
	/// the refresh publisher fires.
	/// </summary>
	public class  CalendarBlurbsPresenter : ControlPresenter<ICalendarBlurbsView>, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs.ICalendarBlurbsPresenter, IControlPresenter<ICalendarBlurbsView>, IControlPresenter {
		private readonly ICalendarBlurbsQuerist _querist;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner _runner;

		public ElbeRix.Flow.Client.Presenter.Shared.IUICommand OnStarted
		{
			get;
		}

		public CalendarBlurbsPresenter(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs.ICalendarBlurbsQuerist querist, ElbeRix.Flow.Client.Presenter.Shared.ISubscribableAsync refreshSubscribable, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner runner)
		{
			OnStarted = new UICommand(Started);
			_querist = querist;
			_runner = runner;
			refreshSubscribable.Subscribe(Refresh);
		}

		public override void Initialize(ICalendarBlurbsView view)
		{
			view.Initialize();
		}

		private async System.Threading.Tasks.Task Started()
		{
			var blurbs = await CreateBlurbs();
			// Started posts directly, while Refresh also wraps the view call in the UI thread
			// runner, because refreshes come from a subscription rather than from the view.
			View.Post(v => v.Started(blurbs.ToList()));
		}

		private async System.Threading.Tasks.Task Refresh()
		{
			var blurbs = await CreateBlurbs();
			View.Post(v => _runner.Run(() => v.Update(blurbs.ToList())));
		}

		/// <summary>
		/// Reads the count, then the title and text for each index from 0 to count minus 1. For a
		/// count of 3 it builds blurbs for indices 0, 1 and 2. A count of 0 gives an empty
		/// sequence, and a negative count makes Enumerable.Range throw ArgumentOutOfRangeException.
		/// </summary>
		private async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarBlurb>> CreateBlurbs()
		{
			var count = await _querist.NumberOfBlurbs();
			return await ElbeRix.Framework.Util.EnumerableExtensions.SelectAsync<int, CalendarBlurb>(
				System.Linq.Enumerable.Range(0, count),
				async index =>
				{
					var title = await _querist.TitleOfBlurb(index);
					var text = await _querist.TextOfBlurb(index);
					return new CalendarBlurb(title, text);
				});
		}
	}
	internal class  CalendarBlurbsSelector : ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlSelector {
		public ICalendarBlurbsPresenter Presenter
		{
			get;
		}

		public CalendarBlurbsSelector(ICalendarBlurbsPresenter presenter)
		{
			Presenter = presenter;
		}

		public T Select<T>(ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlMapper<T> mapper)
		{
			return mapper.CalendarBlurbs(Presenter);
		}
	}
}
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker {
	/// <summary>
	/// Month-grid date picker. It builds a MonthOverview (per-day style and has-rows flags) for
	/// each displayed month, caches it by YearMonth, and patches the selected day's entry whenever
	/// the grid's values change.
	/// </summary>
	public class  CalendarDatePickerPresenter : ControlPresenter<ICalendarDatePickerView>, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker.ICalendarDatePickerPresenter, IControlPresenter<ICalendarDatePickerView>, IControlPresenter {
		private readonly ICalendarDatePickerQuerist _querist;
		private readonly ICalendarDatePickerMutator _mutator;
		private readonly System.Func<System.Threading.Tasks.Task> _updateDateAction;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner _uiThreadRunner;
		/// <summary>
		/// Entries are added by GetOrCreateMonthOverview and changed in place by GridValueChanged.
		/// Nothing in this class removes them, so a month is built at most once per presenter.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth, MonthOverview> _cachedMonths = new System.Collections.Concurrent.ConcurrentDictionary<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth, MonthOverview>();

		public ElbeRix.Flow.Client.Presenter.Shared.IUICommand OnStarted
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day> OnChangeDate
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IUICommand<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth> OnChangeMonth
		{
			get;
		}

		public CalendarDatePickerPresenter(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker.ICalendarDatePickerQuerist querist, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker.ICalendarDatePickerMutator mutator, ElbeRix.Flow.Client.Presenter.Shared.ILoadMask loadMask, System.Func<System.Threading.Tasks.Task> updateDateAction, ElbeRix.Flow.Client.Presenter.Shared.ISubscribable valueChangedSubscribable, ElbeRix.Flow.Client.Presenter.Shared.IPublisherAsync blurbRefresher, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner uiThreadRunner)
		{
			_querist = querist;
			_mutator = mutator;
			_updateDateAction = updateDateAction;
			_uiThreadRunner = uiThreadRunner;
			OnStarted = new UICommand(Started);
			OnChangeDate = new UICommand<Day>(ChangeDate).InLoadMask(loadMask);
			OnChangeMonth = new UICommand<YearMonth>(ChangeMonth);
			// blurbRefresher is captured by the lambda rather than stored in a field; it is only
			// used after a value change.
			valueChangedSubscribable.Subscribe(() => GridValueChanged(blurbRefresher));
		}

		public override void Initialize(ICalendarDatePickerView view)
		{
			view.Initialize(_querist.MinDay(), _querist.MaxDay());
		}

		private async System.Threading.Tasks.Task Started()
		{
			// The view starts with five months centred on the selected day. The selected month's
			// overview is then read again; it is already cached by GetOrCreateMonths, so the
			// second lookup reuses it.
			var selectedDay = _querist.SelectedDay();
			var months = (await GetOrCreateMonths(selectedDay.Year, selectedDay.Month)).ToList();
			var overview = await GetOrCreateMonthOverview(new YearMonth(selectedDay.Year, selectedDay.Month));
			View.Post(v => v.Started(overview, months, selectedDay.DayOfMonth));
		}

		private async System.Threading.Tasks.Task ChangeDate(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day day)
		{
			// Picking the already selected day does nothing, so neither the mutator nor the update
			// action runs.
			if (day.Equals(_querist.SelectedDay()))
			{
				return;
			}
			// The new day is stored before _updateDateAction runs, so whatever that action reads
			// sees the new selection.
			await _mutator.SetSelectedDay(day);
			await _updateDateAction();
		}

		private async System.Threading.Tasks.Task ChangeMonth(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth month)
		{
			// Moving to another month loads that month and two on either side, reusing cached
			// overviews where present.
			var months = await GetOrCreateMonths(month.Year, month.Month);
			var overview = await GetOrCreateMonthOverview(month);
			View.Post(v => v.Update(overview, months.ToList()));
		}

		/// <summary>
		/// Handler for the parameterless value-changed subscription. It restyles only the selected
		/// day in its cached month, tells the view that month's styles changed, and then publishes
		/// so the blurbs reload.
		/// </summary>
		private async void GridValueChanged(ElbeRix.Flow.Client.Presenter.Shared.IPublisherAsync blurbRefresher)
		{
			var day = _querist.SelectedDay();
			var month = await GetOrCreateMonthOverview(new YearMonth(day.Year, day.Month));
			var dayStyle = await CreateDayStyle(day);
			// The cached MonthOverview itself is patched, so later lookups of this month return
			// the updated styles without rebuilding it.
			month.Update(day, dayStyle, _querist.HasRowsForDay(day));
			View.Post(v => _uiThreadRunner.Run(() => v.MonthStylesChanged(month)));
			await blurbRefresher.Publish();
		}

		private async System.Threading.Tasks.Task<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarDayStyle> CreateDayStyle(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day day)
		{
			var asteriskStyle = await _querist.AsteriskStyleForDay(day);
			var styleCode = await _querist.StyleCodeForDay(day);
			var blocked = await _querist.IsDayBlocked(day);
			// A day is shown as blocked if the querist blocks it or if it lies outside the allowed
			// range, so out-of-range days need no separate flag.
			return new CalendarDayStyle(asteriskStyle, styleCode, blocked || !_querist.IsDayInRange(day));
		}

		/// <summary>
		/// On a cache miss it builds one style and one has-rows flag per day of the month, in day
		/// order, so index dayOfMonth minus 1 in both lists belongs to that day.
		/// </summary>
		private async System.Threading.Tasks.Task<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker.MonthOverview> GetOrCreateMonthOverview(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth month)
		{
			return await ElbeRix.Framework.Util.DictionaryExtensions.GetOrAddAsyncConcurrent<YearMonth, MonthOverview>(_cachedMonths, month, async yearMonth =>
			{
				var styles = await ElbeRix.Framework.Util.EnumerableExtensions.SelectAsync<Day, CalendarDayStyle>(AllDays(month.Year, month.Month), CreateDayStyle);
				var daysHaveRows = AllDays(month.Year, month.Month).Select(_querist.HasRowsForDay).ToList();
				return new MonthOverview(month.Year, month.Month, styles.ToList(), daysHaveRows);
			});
		}

		/// <summary>
		/// For a month of 30 days this yields Day values 1 through 30. TakeWhile stops at the first
		/// date of the next month, which is what ends the otherwise endless date sequence.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day> AllDays(int year, int month)
		{
			return AllFutureDates(new System.DateTime(year, month, 1))
				.TakeWhile(date => date.Year == year && date.Month == month)
				.Select(date => new Day(year, month, date.Day));
		}

		/// <summary>
		/// Endless iterator; callers must bound it, as AllDays does with TakeWhile.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<System.DateTime> AllFutureDates(System.DateTime from)
		{
			var date = from;
			while (true)
			{
				yield return date;
				date = date.AddDays(1);
			}
		}

		private System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker.MonthOverview>> GetOrCreateMonths(int year, int month)
		{
			// Offsets 0 to 4 minus 2 give the months from two before to two after. For month 1
			// this gives months 11 and 12 of the previous year, then 1, 2 and 3.
			var yearMonths = System.Linq.Enumerable.Range(0, 5).Select(offset => GetOffsetMonth(year, month, offset - 2));
			// The trailing Select converts the task's result to the IEnumerable type the method
			// declares.
			return ElbeRix.Framework.Util.EnumerableExtensions.SelectAsync<YearMonth, MonthOverview>(yearMonths, GetOrCreateMonthOverview).Select(months => (System.Collections.Generic.IEnumerable<MonthOverview>)months);
		}

		private static ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth GetOffsetMonth(int year, int month, int offset)
		{
			// AddMonths carries the year across boundaries, which lets GetOffsetMonth go past
			// January and December.
			var date = new System.DateTime(year, month, 1).AddMonths(offset);
			return new YearMonth(date.Year, date.Month);
		}
	}
	public class  CalendarDatePickerSelector : ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlSelector {
		public ICalendarDatePickerPresenter Presenter
		{
			get;
		}

		public CalendarDatePickerSelector(ICalendarDatePickerPresenter presenter)
		{
			Presenter = presenter;
		}

		public T Select<T>(ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlMapper<T> mapper)
		{
			return mapper.CalendarDatePicker(Presenter);
		}
	}
	/// <summary>
	/// Per-day display data for one month, kept in two lists indexed by dayOfMonth minus 1.
	/// </summary>
	public class  MonthOverview {
		private System.Collections.Generic.IReadOnlyList<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarDayStyle> _styles;
		private System.Collections.Generic.IReadOnlyList<bool> _daysHaveRows;

		public int Year
		{
			get;
		}
		public int Month
		{
			get;
		}

		public MonthOverview(int year, int month, System.Collections.Generic.IReadOnlyList<ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarDayStyle> styles, System.Collections.Generic.IReadOnlyList<bool> daysHaveRows)
		{
			Year = year;
			Month = month;
			_styles = styles;
			_daysHaveRows = daysHaveRows;
		}

		public bool ContainsDate(System.DateTime date)
		{
			return date.Year == Year && date.Month == Month;
		}

		public ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day GetDay(int dayOfMonth)
		{
			return new Day(Year, Month, dayOfMonth);
		}

		public ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarDayStyle StyleForDay(int dayOfMonth)
		{
			// dayOfMonth is 1-based, so day 1 reads index 0; it must lie between 1 and the number
			// of days in the month.
			return _styles[dayOfMonth - 1];
		}

		public bool HasRowsForDay(int dayOfMonth)
		{
			return _daysHaveRows[dayOfMonth - 1];
		}

		public void Update(ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day day, ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.CalendarDayStyle dayStyle, bool hasRowsForDay)
		{
			// Replaces one element at index DayOfMonth minus 1 in each list and assigns the
			// returned lists back. Only DayOfMonth is used, so the caller must pass a day of this
			// month.
			_styles = ElbeRix.Framework.Extensions.ListExtensions.ReplacingRange<CalendarDayStyle>(_styles, day.DayOfMonth - 1, 1, ElbeRix.Framework.Util.Monads.Yield<CalendarDayStyle>(dayStyle));
			_daysHaveRows = ElbeRix.Framework.Extensions.ListExtensions.ReplacingRange<bool>(_daysHaveRows, day.DayOfMonth - 1, 1, ElbeRix.Framework.Util.Monads.Yield<bool>(hasRowsForDay));
		}
	}
}
namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker {
	/// <summary>
	/// Page for choosing a Bluetooth LE device: it scans for devices offering one service, keeps
	/// the found devices in a list, and tries to connect to the one the user picks.
	/// </summary>
	public class  BleDevicePickerPresenter : PagePresenter<IBleDevicePickerView>, ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker.IBleDevicePickerPresenter, IPagePresenter<IBleDevicePickerView> {
		private readonly ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.IBluetoothScanningService _scanningService;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.IDialogViewer _dialogViewer;
		private readonly System.Func<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.DeviceId, string, System.Threading.Tasks.Task<bool>> _pickDevice;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.ServiceId _serviceId;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner _uiThreadRunner;
		private readonly ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.IBluetoothStrings _bluetoothStrings;
		/// <summary>
		/// Guards that stop a scan from starting during a connection or another scan, and a second
		/// connection from starting while one is in progress.
		/// </summary>
		private bool _isConnecting;
		private bool _isScanning;
		/// <summary>
		/// Filled by scan callbacks and cleared when a scan starts or the page closes; the same
		/// list instance is handed to the view in Initialize.
		/// </summary>
		private readonly System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice> _devices = new System.Collections.Generic.List<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice>();

		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnInitialize
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnScan
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand OnClosed
		{
			get;
		}
		public ElbeRix.Flow.Client.Presenter.Shared.IStartableCommand<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice> OnSelectDevice
		{
			get;
		}

		public BleDevicePickerPresenter(ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.IBluetoothScanningService scanningService, ElbeRix.Flow.Client.Presenter.Shared.IDialogViewer dialogViewer, System.Func<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.DeviceId, string, System.Threading.Tasks.Task<bool>> pickDevice, ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.ServiceId serviceId, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner uiThreadRunner, ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.IBluetoothStrings bluetoothStrings)
		{
			_scanningService = scanningService;
			_dialogViewer = dialogViewer;
			_pickDevice = pickDevice;
			_serviceId = serviceId;
			_uiThreadRunner = uiThreadRunner;
			_bluetoothStrings = bluetoothStrings;
			OnInitialize = new ActionStartableCommand(Initialize);
			OnSelectDevice = new ActionStartableCommand<ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice>(SelectDevice);
			OnScan = new ActionStartableCommand(Scan);
			OnClosed = new ActionStartableCommand(Closed);
		}

		private void Initialize()
		{
			View.Post(v => v.Initialize(_bluetoothStrings.NoDevicesAvailable, _bluetoothStrings.TitleSelectDevice, _devices, _isConnecting, _isScanning));
		}

		/// <summary>
		/// Wraps View.Post in the UI thread runner; used for calls triggered by scanning callbacks.
		/// </summary>
		private void UIThreadPost(System.Action<ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker.IBleDevicePickerView> action)
		{
			_uiThreadRunner.Run(() => View.Post(action));
		}

		private void DeviceDiscovered(ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice device)
		{
			// A device that equals one already listed replaces that entry and updates its row, so
			// repeated discoveries do not add duplicates.
			var index = _devices.IndexOf(device);
			if (index >= 0)
			{
				_devices[index] = device;
				UIThreadPost(v => v.UpdateDevice(device));
				return;
			}
			_devices.Add(device);
			UIThreadPost(v => v.AddDevice(device));
		}

		private void Scan()
		{
			// A scan request is ignored while connecting or while a scan is already running.
			if (_isConnecting || _isScanning)
			{
				return;
			}
			// The flag is set and the list cleared before scanning starts, so discovery callbacks
			// add to an empty list and a second Scan call returns early.
			_isScanning = true;
			_devices.Clear();
			UIThreadPost(v => v.ClearDevices());
			_scanningService.StartScanning(_serviceId, DeviceDiscovered, StoppedScanning,
				message => DialogViewerExtensions.ShowMessageDialog(_dialogViewer, message, ElbeRix.Framework.Util.Actually.No<string>()));
			UIThreadPost(v => v.SetIsScanning(true));
		}

		private void StoppedScanning()
		{
			// Called by the scanning service when it stops; the flag reset lets the next Scan
			// proceed.
			_isScanning = false;
			UIThreadPost(v => v.SetIsScanning(false));
		}

		/// <summary>
		/// Closing clears state and stops scanning without posting to the view.
		/// </summary>
		private void Closed()
		{
			_isScanning = false;
			_devices.Clear();
			_scanningService.StopScanning();
		}

		/// <summary>
		/// Async void command handler. It marks the page busy, asks _pickDevice to connect, closes
		/// the page only if that returns true, shows any exception's message in a dialog, and
		/// always clears the busy state.
		/// </summary>
		private async void SelectDevice(ElbeRix.Flow.Client.Presenter.Shared.Bluetooth.BleDevice device)
		{
			if (_isConnecting)
			{
				return;
			}
			try
			{
				_isConnecting = true;
				View.Post(v => v.SetBusy(true));
				// A device without a name is passed on with an empty string instead of null.
				if (await _pickDevice(device.Id, device.Name ?? string.Empty))
				{
					View.Post(v => v.Close());
				}
			}
			catch (System.Exception exception)
			{
				_dialogViewer.ShowMessageDialog(exception.Message, ElbeRix.Framework.Util.Actually.No<string>(), ElbeRix.Framework.Util.Actually.No<IStartableCommand>());
			}
			finally
			{
				// Runs on success, on failure and on exception, so the page never stays busy or
				// locked against further picks.
				_isConnecting = false;
				View.Post(v => v.SetBusy(false));
			}
		}
	}
}
