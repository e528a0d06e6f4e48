/*
 * Shows message, question and item-selection dialogs directly as fragments on one
 * AppCompatActivity. Each method builds an AlertDialogFragment or AlertSelectionDialogFragment and
 * shows it under a fixed tag, but drops it without error when the fragment manager is missing,
 * destroyed or has already saved its state, where showing a fragment would fail. A dropped dialog
 * also never runs its actions.
 */
using Android.Content.Res;
using ElbeRix.Flow.Client.Android.NG.Shared.Views;
using System;
using Android.Graphics;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared;
using Android.Content;
using AndroidX.Fragment.App;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    
    public class DialogViewer : IDialogViewer
    {
        private readonly AppCompatActivity _activity;
        public DialogViewer(AppCompatActivity activity)
        {
            _activity = activity;
        }

        public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation)
        {
            // Message dialogs from the presenter get an empty title, and closing them starts the
            // continuation when one is given.
            ShowMessageDialog(string.Empty, message, detailText, () =>
            {
                continuation.IfSome(c => c.Start());
            }, true);
        }

        public void ShowMessageDialog(string title, string message, IMaybe<string> detail, Action onCloseAction, bool setCancelAction = true)
        {
            var dialog = AlertDialogFragment.NewInstance(
                title,
                message,
                detail,
                true, 
                "OK", 
                onCloseAction, setCancelAction);

            var fragmentManager = _activity.SupportFragmentManager;
            // When this check returns, onCloseAction never runs, so a continuation passed through
            // the first overload is not started either.
            if (fragmentManager == null || fragmentManager.IsDestroyed || fragmentManager.IsStateSaved)
            {
                return;
            }

            dialog.Show(_activity.SupportFragmentManager, "errorMessageDialog");
        }

        public void ShowQuestionDialog(string title, string message,
            bool cancelable, string positiveText, string negativeText,
            Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true)
        {
            var dialog = AlertDialogFragment.NewInstance(
                title,
                message,
                cancelable, positiveText, negativeText,
                onPositiveAction, onNegativeAction, setCancelAction);
            var fragmentManager = _activity.SupportFragmentManager;
            // Returning here means neither the positive nor the negative action is ever called.
            if (fragmentManager == null || fragmentManager.IsDestroyed || fragmentManager.IsStateSaved)
            {
                return;
            }

            dialog.Show(_activity.SupportFragmentManager, "questionPromptDialog");
        }
        
        /// <summary>
        /// The selection callback receives an int for the chosen entry; a dropped dialog never
        /// calls it.
        /// </summary>
        public void ShowItemQuestionDialog(string title, bool cancelable, string[] items, Action<int> onItemSelectedAction)
        {
            var dialog = AlertSelectionDialogFragment.NewInstance(
                title,
                cancelable,
                items,
                onItemSelectedAction);
            var fragmentManager = _activity.SupportFragmentManager;
            if (fragmentManager == null || fragmentManager.IsDestroyed || fragmentManager.IsStateSaved)
            {
                return;
            }

            dialog.Show(_activity.SupportFragmentManager, "itemSelectionPromptDialog");
        }
    }
}
