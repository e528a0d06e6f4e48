/*
 * Shows one month at a time in a calendar picker bound to a CalendarSelectorViewModel. Assigning
 * ViewModel installs the custom cell adapter and a DayDecorator built from the view model's
 * functions, then shows the month of the selected date. ChangeMonth re-initialises the picker over
 * a single month and keeps the decorator's month in step. Attaching to the window wires the
 * previous/next buttons, date selection and a weak subscription to the parent view model;
 * detaching undoes all three. ViewModel must be set before the view is attached, or the
 * subscription and content descriptions are skipped.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.CalendarView
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Cirrious.CrossCore.WeakSubscription;
    using ElbeRix.Flow.Client.Android.Views.Helpers;
    using ElbeRix.Flow.Client.MvvmCross.Helpers;
    using ElbeRix.Flow.Client.Core.ViewModels.Execution;
    using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
    using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.Calendar;
    using Square.TimesSquare;

    public class CalendarViewControl : CalendarPickerView
    {
        private ImageButton previuosMonthButton;
        private ImageButton nextMonthButton;
        /// <summary>
        /// Holds the date last passed to ChangeMonth; the month buttons step from it with
        /// AddMonths, so the 31st plus one month lands on the last day of a shorter month.
        /// </summary>
        private DateTime currentMonth;
        private CalendarSelectorViewModel viewModel;
        /// <summary>
        /// Keeps the weak subscription to the parent view model alive while attached; cleared on
        /// detach.
        /// </summary>
        private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

        public CalendarViewControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Handlers are added here on every attach and removed in OnDetachedFromWindow, so each
        /// attach/detach pair leaves one subscription of each.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            this.DateSelected += this.Calendar_DateSelected;

            // The parent must be a RelativeLayout that also holds the month buttons and topView,
            // since they are looked up through it.
            var parent = (RelativeLayout)this.Parent;
            parent.Focusable = false;
            this.Focusable = false;

            this.previuosMonthButton = parent.FindViewById<ImageButton>(Resource.Id.previuos_month_button);
            this.nextMonthButton = parent.FindViewById<ImageButton>(Resource.Id.next_month_button);
            this.previuosMonthButton.Click += this.PreviuosMonthButton_Click;
            this.nextMonthButton.Click += this.NextMonthButton_Click;

            parent.FindViewById<View>(Resource.Id.topView).Background = new ChevronSeparator();

            // Without a view model, neither the parent subscription nor the content descriptions
            // are set up.
            if (ViewModel != null)
            {
                subscriptions.Add(
                    ((System.ComponentModel.INotifyPropertyChanged)ViewModel.Parent).WeakSubscribe(
                        this.ParentViewModel_PropertyChanged));

                // Content descriptions carry the control's index prefix, so each calendar's views
                // are tagged with their own control prefix.
                string indexPrefix = viewModel.ControlViewModel.ControlIndexPrefix;
                ContentDescription = $"{indexPrefix}calendarview";
                previuosMonthButton.ContentDescription = $"{indexPrefix}previous_month_button";
                nextMonthButton.ContentDescription = $"{indexPrefix}next_month_button";
            }
        }

        private void ParentViewModel_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only RowsForSelectedDate matters. The parent view model's sub-cell count is
            // forwarded to the user step's parent through OnUserStepControlsChanged.
            if (e.PropertyName == "RowsForSelectedDate")
            {
                // ViewModel.Parent is taken to be a ControlViewModelBase, and its Container must
                // be a UserStepViewModel, or these casts throw.
                int subCellCount = ((ControlViewModelBase)ViewModel.Parent).ControlSubCellCount;
                UserStepViewModel userStepViewModel =
                    (UserStepViewModel)((ControlViewModelBase)ViewModel.Parent).Container;

                userStepViewModel.Parent.OnUserStepControlsChanged(
                                                        ViewModel.ControlViewModel,
                                                        subCellCount);
            }
        }

        public DateTime CurrentMonth
        {
            get
            {
                return this.currentMonth;
            }

            set
            {
                this.currentMonth = value;
            }
        }

        public CalendarSelectorViewModel ViewModel
        {
            get
            {
                return this.viewModel;
            }

            set
            {
                // Each assignment builds a new decorator. Start and end dates are copied into it
                // now, so later changes on the view model are not seen until ViewModel is assigned
                // again.
                this.viewModel = value;

                if (this.viewModel != null)
                {
                    this.SetCustomDayView(new CalendarCustomCellAdapter());
                    var decorator = new DayDecorator(
                                                this.ViewModel.UnderliningFunction,
                                                this.ViewModel.StarringFunction,
                                                this.ViewModel.BlockedDayFunction,
                                                this.ViewModel.StartDate,
                                                this.ViewModel.EndDate,
                                                this.ViewModel.ReadOnlyDayFunction);
                    this.Decorators = new List<ICalendarCellDecorator> { decorator };
                    // ChangeMonth reads the decorator from Decorators, so it must run after the
                    // list is set.
                    ChangeMonth(this.ViewModel.SelectedDate);
                }
            }
        }

        protected override void OnDetachedFromWindow()
        {
            this.previuosMonthButton.Click -= this.PreviuosMonthButton_Click;
            this.nextMonthButton.Click -= this.NextMonthButton_Click;
            this.DateSelected -= this.Calendar_DateSelected;
            subscriptions.Clear();
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Steps forward from CurrentMonth; ChangeMonth resets the picker range to the new month.
        /// </summary>
        private void NextMonthButton_Click(object sender, EventArgs e)
        {
            ChangeMonth(this.CurrentMonth.AddMonths(1));
        }

        private void PreviuosMonthButton_Click(object sender, EventArgs e)
        {
            ChangeMonth(this.CurrentMonth.AddMonths(-1));
        }

        /// <summary>
        /// A tap the command accepts is passed on. Otherwise the view model's selection is
        /// restored. If the shown month holds SelectedDate, it is reselected. If not, the month is
        /// re-initialised; since SelectedDate falls outside it, no day ends up selected.
        /// </summary>
        private void Calendar_DateSelected(object sender, CalendarPickerView.DateSelectedEventArgs e)
        {
            if (ViewModel.SelectDateCommand.CanExecute(e.Date))
            {
                ViewModel.SelectDateCommand.Execute(e.Date);
            }
            else
            {
                if (this.currentMonth.Year == this.ViewModel.SelectedDate.Year)
                {
                    if (this.currentMonth.Month == this.ViewModel.SelectedDate.Month)
                    {
                        SelectDate(this.ViewModel.SelectedDate);
                        return;
                    }
                }

                ChangeMonth(this.currentMonth);
            }
        }

        private void ChangeMonth(DateTime newMonth)
        {
            this.CurrentMonth = newMonth;
            ((DayDecorator)this.Decorators.FirstOrDefault()).SetCurrentMonth(newMonth);
            // The range is half-open, from the 1st of the month to the 1st of the next. A 30-day
            // month gives minDate day 1 and maxDate day 30 plus one day.
            DateTime minDate = new DateTime(newMonth.Year, newMonth.Month, 1);
            int daysInMonth = DateTime.DaysInMonth(newMonth.Year, newMonth.Month);
            DateTime maxDate = new DateTime(newMonth.Year, newMonth.Month, daysInMonth).AddDays(1);

            // The picker's locale comes from the current culture's two-letter language name.
            this.Init(minDate, maxDate, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

            // SelectedDate is highlighted only when it falls inside the shown month's range.
            if (this.ViewModel.SelectedDate >= minDate && this.ViewModel.SelectedDate < maxDate)
            {
                SelectDate(this.ViewModel.SelectedDate);
            }
        }
    }
}
