/*
 * Shows a model's Prompt as black text in which detected links can be tapped, and hides itself
 * when no model is set. Touches turn both text and links gray while pressed. A long press opens an
 * action mode that uses this view as its callback and inflates the shared context menu.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text.Method;
using Android.Text.Util;

using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.Extensions;
using Android.Text.Style;
using Android.Text;
using Android.Graphics;
using ElbeRix.Flow.Client.Core.Contracts;


namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	partial class TextBlockView : global::Android.Widget.TextView, global::Android.Views.ActionMode.ICallback, IExecutionControl
	{
		TextBlockViewModel model;
		public TextBlockView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            this.SetTextColor(Color.Black);
            // LinkMovementMethod makes the links found by the auto-link mask respond to taps.
            // MatchOptions.All detects web addresses, email addresses, phone numbers and map
            // addresses.
            this.MovementMethod = new LinkMovementMethod();
            this.AutoLinkMask = MatchOptions.All;
            this.Touch += OnTouch;
            this.LongClick += OnLongClick;
            this.SetLinkTextColor(Color.ParseColor("#0000EE"));
		}


        /// <summary>
        /// Down and Move turn text and links gray. Every other action, including Up, restores black
        /// text and the constructor's link color. The sender is this view, because the handler is
        /// attached to its own Touch event.
        /// </summary>
        private void OnTouch(object sender, TouchEventArgs touchEventArgs)
        {
            var textView = (TextView)sender;

            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    this.SetTextColor(Color.Gray);
                    textView.SetLinkTextColor(Color.Gray);
                    break;
                case MotionEventActions.Move:
                    this.SetTextColor(Color.Gray);
                    textView.SetLinkTextColor(Color.Gray);
                    break;
                case MotionEventActions.Cancel:
                    this.SetTextColor(Color.Black);
                    textView.SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
                case MotionEventActions.Outside:
                    this.SetTextColor(Color.Black);
                    textView.SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
                default:
                    this.SetTextColor(Color.Black);
                    textView.SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
            }
            // Leaving Handled false passes the touch on to link handling and long-press detection.
            touchEventArgs.Handled = false;
        }

        /// <summary>
        /// Inclusive bounds test whose arguments are ordered x1, x2, y1, y2. For example, (10,5)
        /// with x from 0 to 10 and y from 0 to 10 returns true, because edges count as inside.
        /// </summary>
        bool isPointWithin(int x, int y, int x1, int x2, int y1, int y2)
        {
            return (x <= x2 && x >= x1 && y <= y2 && y >= y1);
        }

        void OnLongClick(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            // Select-all-on-focus is turned on, then an action mode is started with this view
            // supplying the callbacks below.
            this.SetSelectAllOnFocus(true);
            this.StartActionMode(this);
        }

        public override void SetOnLongClickListener(View.IOnLongClickListener l)
        {
            base.SetOnLongClickListener(l);
        }

		public TextBlockViewModel Model
		{
			get { return model; }
			set 
			{
				model = value;
				if (model != null)
				{
                    Text = model.Prompt;
				}
				Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
			}
		}

        public bool SayHello()
        {
            return false;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(Resource.Menu.context_menu, menu);
            // The shared context menu is inflated, and true lets the action mode start.
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // False tells Android the menu was not changed.
            return false;
        }
    }
}
