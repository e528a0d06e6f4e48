/*
 * Shows read-only text from a StaticTextViewModel with links detected automatically and made
 * clickable, grays the text and links while a finger is down or moving, and offers a copy action
 * on long press. The long press starts an action mode with the view itself as callback: the copy
 * menu is inflated, and clicking an item copies the whole text to the clipboard, shows a toast and
 * closes the mode.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using View = Android.Views.View;
using ApplicationInfo = Android.Content.PM.ApplicationInfo;
using System;
using Android.Text.Method;
using Android.Text.Util;
using Android.Text;
using Android.Views;
using Android.Graphics;
using ActionMode = Android.Views.ActionMode;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class StaticTextView : TextView, ActionMode.ICallback
    {
        private StaticTextViewModel viewModel;
        
        public StaticTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetTextColor(Color.Black);
            // LinkMovementMethod makes the spans that AutoLinkMask creates respond to taps;
            // MatchOptions.All covers web addresses, e-mail addresses, phone numbers and map
            // addresses.
            MovementMethod = new LinkMovementMethod();
            AutoLinkMask = MatchOptions.All;
            LongClick += OnLongClick;
            Touch += OnTouch;
            SetLinkTextColor(Color.ParseColor("#0000EE"));
        }

        private void OnTouch(object sender, TouchEventArgs touchEventArgs)
        {
            switch (touchEventArgs.Event.Action)
            {
                case MotionEventActions.Down:
                    this.SetTextColor(Color.Gray);
                    SetLinkTextColor(Color.Gray);
                    break;
                case MotionEventActions.Move:
                    this.SetTextColor(Color.Gray);
                    SetLinkTextColor(Color.Gray);
                    break;
                case MotionEventActions.Cancel:
                    this.SetTextColor(Color.Black);
                    SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
                case MotionEventActions.Outside:
                    this.SetTextColor(Color.Black);
                    SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
                // Up and any other action restore black text and the link color from the
                // constructor.
                default:
                    this.SetTextColor(Color.Black);
                    SetLinkTextColor(Color.ParseColor("#0000EE"));
                    break;
            }

            // Leaving the event unhandled lets the normal TextView touch handling, including link
            // taps and long-click detection, still run.
            touchEventArgs.Handled = false;
        }

        private void OnLongClick(object sender, LongClickEventArgs longClickEventArgs)
        {
            this.SetSelectAllOnFocus(true);
            // Passes this view as the ActionMode.ICallback, so the callbacks below build and
            // handle the copy menu.
            StartActionMode(this);
        }

        public override void SetOnLongClickListener(IOnLongClickListener l)
        {
            base.SetOnLongClickListener(l);
        }

        public StaticTextViewModel ViewModel
        {

            get
            {
                return this.viewModel;
            }

            set
            {
                viewModel = value;
                if (viewModel != null)
                {
                    ContentDescription = viewModel.ControlIndexPrefix + "text";
                    Text = viewModel.Text;
                }
                // A null view model hides the view entirely and leaves the previous text in place.
                this.Visibility = viewModel != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            // Any item in the copy menu triggers the copy, because the clicked item is not
            // checked.
            var clipboard = (global::Android.Content.ClipboardManager)Context.GetSystemService(Context.ClipboardService);
            clipboard.Text = Text;
            global::Android.Widget.Toast.MakeText(Context, "Copied to clipboard",
                global::Android.Widget.ToastLength.Short).Show();
            mode.Finish();

            return true;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            var inflater = mode.MenuInflater;
            inflater.Inflate(Resource.Menu.copy_menu, menu);
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // Returning false tells Android the menu was not changed.
            return false;
        }
    }
}
