/*
 * Shows a labelled time box in HH:mm form bound to a TimePickerViewModel and lets the user change
 * it through a 24-hour TimePickerDialog. Assigning Model checks the model's value and copies the
 * prompt, time and enabled state into the two text views. It then subscribes to the model's change
 * events, and after that only IsEnabled changes are mirrored. Tapping the box opens a dialog that
 * starts at the displayed hour and minute, and the dialog's callback writes the chosen time to the
 * model and the display. The subscription is renewed on window attach and dropped on detach.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;


namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class TimePickerView : LinearLayout, TimePickerDialog.IOnTimeSetListener, IExecutionControl
    {
        private readonly Context context;
        private readonly TextView timeTextView;
        private readonly TextView labelView;
        /// <summary>
        /// Static, so every instance shares one font, which the first constructor to run loads from
        /// the assets.
        /// </summary>
        private static Typeface typeface;
        private TimePickerViewModel model;

        public TimePickerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.context = context;
            Orientation = Orientation.Vertical;

            labelView = new TextView(context);
            labelView.SetTextColor(Resources.GetColor(Resource.Color.Black));
            AddView(labelView);

            if (typeface == null)
            {
                typeface = Typeface.CreateFromAsset(context.Assets, "Oswald.ttf");
            }
            timeTextView = new TextView(context);
            timeTextView.SetTypeface(typeface, TypefaceStyle.Normal);
            timeTextView.SetTextColor(Color.Black);
            timeTextView.SetTextSize(ComplexUnitType.Sp, 32);
            timeTextView.SetBackgroundResource(Resource.Drawable.Box);
            AddView(timeTextView);

            timeTextView.Click += TimeInputView_Click;
        }

        public TimePickerViewModel Model
        {
            get
            {
                return model;
            }

            set
            {
                // The check runs before the old model is detached, so a value without two digits,
                // a colon and two digits throws and leaves the current model and display
                // unchanged.
                if (value != null && !Regex.IsMatch(value.Value, "[0-9]{2}:[0-9]{2}"))
                {
                    throw new InvalidOperationException("Unexpected time format");
                }

                // Unsubscribing the previous model stops its later changes from reaching this
                // view.
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }

                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    labelView.Text = model.Prompt;
                    labelView.Visibility = !string.IsNullOrEmpty(model.Prompt) ? ViewStates.Visible : ViewStates.Gone;
                    SetTime(model.Value);
                    timeTextView.Clickable = Model.IsEnabled;
                }
                // A null model hides the control completely instead of showing stale text.
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Only IsEnabled is mirrored after binding, so later changes to the prompt or value are
        /// not shown here.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                timeTextView.Clickable = Model.IsEnabled;
            }
        }

        private void TimeInputView_Click(object sender, EventArgs e)
        {
            // The final true asks for the 24-hour view, which matches the HH:mm text the hour and
            // minute are read from.
            var timerPickerDialogInstance = new TimePickerDialog(context, this, Hour, Minute, true);
            timerPickerDialogInstance.Show();
        }

        /// <summary>
        /// Hour and Minute parse the text that SetTime wrote, so the dialog opens at the time
        /// currently shown; for "07:45" they give 7 and 45.
        /// </summary>
        private int Hour
        {
            get
            {
                return int.Parse(timeTextView.Text.Split(':')[0]);
            }
        }

        private int Minute
        {
            get
            {
                return int.Parse(timeTextView.Text.Split(':')[1]);
            }
        }

        public void OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            // D2 pads each part to two digits, so 9 and 5 give "09:05", which passes the format
            // check in SetTime.
            model.Value = hourOfDay.ToString("D2") + ":" + minute.ToString("D2");
            SetTime(model.Value);
        }

        private void SetTime(string time)
        {
            if (!Regex.IsMatch(time, "[0-9]{2}:[0-9]{2}"))
            {
                throw new InvalidOperationException("Unexpected time format");
            }

            timeTextView.Text = time;
        }

        public bool SayHello()
        {
            return false;
        }

        /// <summary>
        /// Subscribing here and in the Model setter is kept to a single registration by removing
        /// any existing one first; the handler only copies IsEnabled.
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

        /// <summary>
        /// Removing the handler on detach means the model's event no longer references this view
        /// once it leaves the window.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
            }

            base.OnDetachedFromWindow();
        }
    }
}
