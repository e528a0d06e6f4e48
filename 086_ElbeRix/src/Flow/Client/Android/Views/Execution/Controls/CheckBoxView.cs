/*
 * Shows a CheckBoxViewModel as a check box with black text. The prompt is the label, ticking
 * writes Checked into Model.Value, and the model's IsEnabled change notifications keep Enabled in
 * step. The PropertyChanged subscription follows the view's attachment to a window, so a detached
 * view holds no handler on its model.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class CheckBoxView : CheckBox, IExecutionControl
    {
        private CheckBoxViewModel model;

        public CheckBoxView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetTextColor(Color.Black);

            // This runs for every change of Checked, including the one the Model setter makes, and
            // that change writes the model's own value back into it.
            CheckedChange += (s, e) => Model.Value = Checked;
        }

        public CheckBoxViewModel Model
        {
            get { return model; }
            // Swapping models moves the PropertyChanged handler from the old model to the new one
            // and copies the prompt, value and enabled state. A null model hides the view with
            // Gone.
            set
            {
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }

                model = value;

                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;

                    Text = model.Prompt;
                    Checked = model.Value;
                    Enabled = Model.IsEnabled;
                }

                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        protected override void OnAttachedToWindow()
        {
            // Attach re-subscribes; the handler is removed first so a view attached after its
            // model was set still holds it only once.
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

        private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                Enabled = Model.IsEnabled;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
                return false;

            return base.OnTouchEvent(e);
        }

        public bool SayHello()
        {
            return false;
        }
    }
}
