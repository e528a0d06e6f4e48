/*
 * Shows a two-option radio group bound to a YesNoViewModel. Assigning Model copies the option
 * texts, the checked states and the enabled state to the buttons, and subscribes to the model's
 * change events. A click on a button sets that option's flag on the model. Afterwards only
 * IsEnabled changes from the model are pushed back to the buttons. Attaching to the window renews
 * the subscription, and detaching removes it.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class YesNoView : LinearLayout, IExecutionControl
    {
        private RadioButton option1Button;
        private RadioButton option2Button;
        private YesNoViewModel model;

        public YesNoView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // Both buttons sit in one RadioGroup, which keeps at most one of them checked on
            // screen.
            var group = new RadioGroup(context);
            group.Orientation = Orientation.Vertical;
            AddView(group);

            option1Button = new ClickThroughRadioButton(context);
            option1Button.SetTextColor(Color.Black);
            group.AddView(option1Button);

            option2Button = new ClickThroughRadioButton(context);
            option2Button.SetTextColor(Color.Black);
            group.AddView(option2Button);

            // Each click sets only the clicked option's flag to true and never clears the other
            // one here. The model's own flags are read back into the buttons only when Model is
            // assigned.
            option1Button.Click += (s,e) => { model.IsOption1 = true;};
            option2Button.Click += (s,e) => { model.IsOption2 = true;};
        }

        public YesNoViewModel Model
        {
            get
            {
                return model;
            }

            set
            {
                // Detaching the old model first keeps a replaced model from changing these
                // buttons.
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }

                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    option1Button.Checked = model.IsOption1;
                    option2Button.Checked = model.IsOption2;
                    option1Button.Text = model.Option1Text;
                    option2Button.Text = model.Option2Text;
                    // The chained assignment gives both buttons the same enabled state, so neither
                    // option can be chosen while the model is disabled.
                    option1Button.Enabled = option2Button.Enabled = Model.IsEnabled;
                }
                // A null model hides the whole group.
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Texts and checked states are not refreshed here; only IsEnabled is copied, to both
        /// buttons at once.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsEnabled")
            {
                option1Button.Enabled = option2Button.Enabled = Model.IsEnabled;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        /// <summary>
        /// Ensures a single subscription on attach, whether or not the Model setter already
        /// registered the handler.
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
        /// Unsubscribing on detach drops the model's reference to this view while it is off screen.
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
