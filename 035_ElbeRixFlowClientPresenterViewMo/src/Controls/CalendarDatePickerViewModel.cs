/*
 * Presents a month calendar for picking a day. The constructor builds two commands, enrols with
 * the presenter and starts initialization. Initialize stores the allowed day range and runs
 * OnStarted. Started delivers the shown month, the cached months and the selected day, and Update
 * swaps the month and cache. MonthStylesChanged patches one month's overview into both Month and
 * the cache.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CalendarDatePickerViewModel : ControlViewModel, ICalendarDatePickerView
    {
        /// <summary>
        /// A month-view date picker. Only Month, CachedMonths and SelectedDayOfMonth raise change
        /// notifications, so MinDay and MaxDay must be read after Started.
        /// </summary>
        private readonly ICalendarDatePickerPresenter _presenter;
        private readonly Cmd<Day> _onChangeDateCmd;
        private readonly Cmd<YearMonth> _onChangeMonthCmd;

        public Day MaxDay { get; private set; }
        public Day MinDay { get; private set; }
        public int SelectedDayOfMonth { get; private set; }
        public MonthOverview Month { get; private set; }
        public IReadOnlyList<MonthOverview> CachedMonths { get; private set; } = new List<MonthOverview>();
        public System.Windows.Input.ICommand ChangeDateCommand => _onChangeDateCmd;
        public System.Windows.Input.ICommand ChangeMonthCommand => _onChangeMonthCmd;

        public CalendarDatePickerViewModel(ICalendarDatePickerPresenter presenter, System.Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            // A picked day goes straight to OnChangeDate.Start, while a month change is wrapped by
            // InLoadMask with this view model. Only month changes are run inside the load mask.
            _onChangeDateCmd = new Cmd<Day>(date => _presenter.OnChangeDate.Start(date), true);
            _onChangeMonthCmd = new Cmd<YearMonth>(date => _presenter.OnChangeMonth.InLoadMask(this).Run(date), true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(Day minDay, Day maxDay)
        {
            MinDay = minDay;
            MaxDay = maxDay;
            _presenter.OnStarted.Run();
        }

        public void Started(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths, int selectedDayOfMonth)
        {
            Month = month;
            // ToList takes a snapshot, so later changes to the presenter's list do not reach
            // CachedMonths. Update does the same.
            CachedMonths = cachedMonths.ToList();
            SelectedDayOfMonth = selectedDayOfMonth;
            // Month, CachedMonths and SelectedDayOfMonth are all announced here.
            RaisePropertyChanged(nameof(Month));
            RaisePropertyChanged(nameof(CachedMonths));
            RaisePropertyChanged(nameof(SelectedDayOfMonth));
        }

        public void Update(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths)
        {
            Month = month;
            CachedMonths = cachedMonths.ToList();
            RaisePropertyChanged(nameof(Month));
            RaisePropertyChanged(nameof(CachedMonths));
        }

        public void MonthStylesChanged(MonthOverview month)
        {
            Month = month;
            // Looks for the cached entry with the same Year and Month. For example, with March,
            // April and May cached and an April overview arriving, index 1 is replaced by a
            // one-item range holding the new overview.
            if (CachedMonths.FirstIndexOrNone(m => m.Year == month.Year && m.Month == month.Month).TryGetValue(out int monthIndex))
            {
                CachedMonths = CachedMonths.ReplacingRange(monthIndex, 1, Monads.Yield(month));
            }
            // Both notifications are raised even when no cached entry matched and CachedMonths was
            // left as it was.
            RaisePropertyChanged(nameof(Month));
            RaisePropertyChanged(nameof(CachedMonths));
        }
    }
}
