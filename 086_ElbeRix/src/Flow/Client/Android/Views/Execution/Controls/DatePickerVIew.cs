/*
 * Shows a date under an optional prompt label and lets the user change it through the platform
 * date dialog. The model setter fills the label and date text and hooks PropertyChanged, so later
 * IsEnabled changes decide whether the date text reacts to taps. Attaching to and detaching from
 * the window re-add and remove that hook. A tap opens a DatePickerDialog seeded from Model.Value,
 * and the dialog reports back through OnDateSet on this same view, which writes the new date into
 * the model and refreshes the text.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class DatePickerVIew : LinearLayout, DatePickerDialog.IOnDateSetListener, IExecutionControl
    {
        private readonly Context context;
        private readonly TextView dateTextView;
        /// <summary>
        /// Shared by every instance and loaded from the asset only on the first constructor call;
        /// later instances reuse it.
        /// </summary>
        private static Typeface typeface;
        private readonly TextView labelView;
        private DatePickerViewModel model;

        public DatePickerVIew(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.context = context;
            this.Orientation = Orientation.Vertical;

            labelView = new TextView(context);
            labelView.SetTextColor(Resources.GetColor(Resource.Color.front_color));
            AddView(labelView);

            if (typeface == null)
            {
                typeface = Typeface.CreateFromAsset(context.Assets, "Oswald.ttf");
            }

            dateTextView = new TextView(context);
            dateTextView.SetTypeface(typeface, TypefaceStyle.Normal);
            dateTextView.SetTextColor(Color.Black);
            dateTextView.SetTextSize(ComplexUnitType.Sp, 32);
            dateTextView.SetBackgroundResource(Resource.Drawable.ElbeRix_DateTimeBarInput);
            AddView(dateTextView);

            dateTextView.Click += DateInputView_Click;
        }

        public DatePickerViewModel Model
        {
            get { return model; }
            set
            {
                // Unhooks the previous model first so that a replaced model no longer changes this
                // view's clickability.
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }

                model = value;

                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    labelView.Text = value.Prompt;
                    // The label is hidden for a null or empty prompt, so no blank row takes up
                    // space.
                    labelView.Visibility = string.IsNullOrEmpty(value.Prompt) ? ViewStates.Gone : ViewStates.Visible;
                    SetDateTime(Model.Value);
                    // Set after the constructor attached the Click handler, because attaching a
                    // click handler makes an Android view clickable again.
                    dateTextView.Clickable = Model.IsEnabled;
                }
                else
                {
                    // Only the label is hidden here; the date text keeps whatever it last showed.
                    labelView.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Subscribes again on attach because detach removes the handler. If the model setter
        /// already subscribed, that subscription is replaced so the handler is added once.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
                model.PropertyChanged += ModelOnPropertyChanged;
            }

            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
            }

            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Only IsEnabled is handled; changes to Value or Prompt do not update the shown text.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Model.IsEnabled))
            {
                dateTextView.Clickable = Model.IsEnabled;
            }
        }

        private void DateInputView_Click(object sender, EventArgs e)
        {
            // DateTime months run 1–12 but the dialog expects 0–11, so March (3) is passed as 2.
            var dateDialog = new DatePickerDialog(context, this, Model.Value.Year, Model.Value.Month - 1,
                Model.Value.Day);
            dateDialog.Show();
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Reverses the month shift: a dialog month of 2 becomes month 3 in the DateTime.
            Model.Value = new DateTime(year, monthOfYear + 1, dayOfMonth);
            SetDateTime(Model.Value);
        }

        private void SetDateTime(DateTime dt)
        {
            // A fixed year-month-day format with hyphens and two-digit month and day, whatever the
            // device locale's date order.
            dateTextView.Text = dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// IExecutionControl member; this control always answers false.
        /// </summary>
        public bool SayHello()
        {
            return false;
        }
    }
}
