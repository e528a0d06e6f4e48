/*
 * Shows a record field as a label stacked above its value text, both filled from the view model,
 * and hides itself when the model is null. The value text turns gray while pressed. A long press
 * starts an action mode that uses this view as its callback and inflates the shared context menu.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

using Android.Util;
using Android.Graphics;
using ElbeRix.Flow.Client.Core.Contracts;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    partial class RecordFieldView : LinearLayout, global::Android.Views.ActionMode.ICallback, IExecutionControl
    {
        readonly TextView labelView;
        readonly TextView textView;
        RecordFieldViewModel model;

        public RecordFieldView(Activity activity, IAttributeSet attrs)
            : base(activity, attrs)
        {
            // Vertical orientation stacks the children in the order of the two AddView calls, so
            // the label sits above the value.
            Orientation = Orientation.Vertical;

            labelView = new TextView(activity);
            labelView.SetTextColor(Color.ParseColor("#FF4A83B2"));
            labelView.SetTypeface(null, TypefaceStyle.Bold);
            AddView(labelView);

            textView = new TextView(activity);
            textView.SetTextColor(Color.ParseColor("#4e4e4e"));
            AddView(textView);
            textView.LongClick += OnLongClick;
            textView.Touch += OnTouch;

            textView.SetLinkTextColor(Color.ParseColor("#0000EE"));
        }

        private void OnLongClick(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            // Select-all-on-focus is turned on before the action mode starts, and the callbacks
            // below on this view drive that action mode.
            textView.SetSelectAllOnFocus(true);
            this.StartActionMode(this);
        }

        /// <summary>
        /// Gives a pressed look: Down and Move turn the value gray, and every other action,
        /// including Up, turns it black. After the first touch this replaces the constructor's
        /// value color.
        /// </summary>
        void OnTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            var textView = (TextView)sender;

            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    textView.SetTextColor(Color.Gray);
                    break;
                case MotionEventActions.Move:
                    textView.SetTextColor(Color.Gray);
                    break;
                case MotionEventActions.Cancel:
                    textView.SetTextColor(Color.Black);
                    break;
                case MotionEventActions.Outside:
                    textView.SetTextColor(Color.Black);
                    break;
                default:
                    textView.SetTextColor(Color.Black);
                    break;
            }
            // Leaving Handled false lets the TextView still process the touch itself, which is
            // where long presses are detected.
            touchEventArgs.Handled = false;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(Resource.Menu.context_menu, menu);
            // Returning true lets the action mode start with the inflated menu.
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // False tells Android the menu was not changed in this step.
            return false;
        }

        public RecordFieldViewModel Model
        {
            get { return model; }
            set
            {
                model = value;
                if (model != null)
                {
                    labelView.Text = model.Label;
                    textView.Text = model.Text;
                    // UseLargeFont switches the value text to the repository typeface at 32sp. The
                    // label keeps its bold default font.
                    if (model.UseLargeFont)
                    {
                        textView.SetTypeface(ElbeRix.Flow.Client.Android.Views.Helpers.TypefaceRepository.
                            OswaldTypeface(Resources.Assets), TypefaceStyle.Normal);
                        textView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 32);
                    }
                }
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        public bool SayHello()
        {
            return false;
        }
    }
}
