/*
 * Binds a date field to a DatePickerViewModel: a text view shows the chosen date, tapping it opens
 * a DatePickerDialog, and a clear button resets the value. Assigning ViewModel looks up the child
 * views, wires their handlers and pushes the model's prompt, date and enabled state into them, and
 * later IsEnabled changes arrive through PropertyChanged. Picking and clearing a date both go
 * through SetDateCore, which writes the model first and then redraws from the model's value.
 * default(DateTime) stands for "no date" throughout: it is shown as empty text, and the dialog
 * opens on today instead.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class DatePickerView : LinearLayout, DatePickerDialog.IOnDateSetListener
    {
        private readonly Context context;
        private TextView dateTextView;
        private ImageButton clearButton;
        private TextView labelView;
        private DatePickerViewModel model;

        public DatePickerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.context = context;
        }

        private void ClearButtonOnClick(object sender, EventArgs eventArgs)
        {
            SetDateCore(default(DateTime));
        }

        public DatePickerViewModel ViewModel
        {
            get
            {
                return model;
            }

            set
            {
                // Unsubscribes when the view model is cleared, so the old model no longer drives
                // this view.
                if (model != null && value == null)
                {
                    // The model is changed/set to null, we unregister the delegate
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }

                model = value;

                // Child views are looked up only on a non-null assignment and only while still
                // unset, so the layout's children must already be inflated by then; later
                // assignments reuse the cached views and do not add the click handlers again.
                if (labelView == null && value != null)
                {
                    labelView = FindViewById<TextView>(Resource.Id.inputLabel);
                }

                if (clearButton == null && value != null)
                {
                    clearButton = FindViewById<ImageButton>(Resource.Id.deleteButton);
                    clearButton.Click += ClearButtonOnClick;
                }

                if (dateTextView == null && value != null)
                {
                    dateTextView = FindViewById<TextView>(Resource.Id.dateText);
                    dateTextView.Click += DateInputView_Click;
                }

                if (model != null)
                {
                    // Accessibility descriptions are the model's ControlIndexPrefix plus a fixed
                    // suffix, e.g. a prefix P yields Plabel, Pdate and Pclear.
                    labelView.ContentDescription = model.ControlIndexPrefix + "label";
                    dateTextView.ContentDescription = model.ControlIndexPrefix + "date";
                    clearButton.ContentDescription = model.ControlIndexPrefix + "clear";

                    model.PropertyChanged += ModelOnPropertyChanged;
                    labelView.Text = value.Model.Prompt;

                    labelView.Visibility = !string.IsNullOrEmpty(value.Model.Prompt)
                        ? ViewStates.Visible
                        : ViewStates.Gone;
                    SetDateTime(ViewModel.Model.Value);

                    // Both controls follow IsEnabled, and the clear button is shown only when the
                    // model allows an empty value.
                    dateTextView.Clickable = ViewModel.IsEnabled;
                    clearButton.Clickable = ViewModel.IsEnabled;
                    clearButton.Visibility = model.AllowEmpty ? ViewStates.Visible : ViewStates.Gone;
                }
                else
                {
                    if (labelView != null)
                    {
                        labelView.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IsEnabled))
            {
                dateTextView.Clickable = ViewModel.IsEnabled;
                clearButton.Clickable = ViewModel.IsEnabled;
            }
        }

        private void DateInputView_Click(object sender, EventArgs e)
        {
            var d = ViewModel.Value;
            if (d == default(DateTime))
            {
                d = DateTime.Today;
            }

            // Android's DatePickerDialog counts months from 0, so the month is lowered by one: a
            // March date (Month 3) opens the dialog on month 2.
            using (var dt = new DatePickerDialog(context, this, d.Year, d.Month - 1, d.Day))
            {
                dt.Show();
            }
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds the month back: the dialog reports March as 2, giving new DateTime(year, 3,
            // day).
            var d = new DateTime(year, monthOfYear + 1, dayOfMonth);
            SetDateCore(d);
        }

        private void SetDateCore(DateTime d)
        {
            ViewModel.Value = d;
            SetDateTime(ViewModel.Value);
        }

        private void SetDateTime(DateTime dt)
        {
            if (dt == default(DateTime))
            {
                dateTextView.Text = string.Empty;
            }
            else
            {
                // The "d" pattern gives the short date form of the current UI culture.
                dateTextView.Text = dt.ToString("d", CultureInfo.CurrentUICulture);
            }
        }
    }
}
