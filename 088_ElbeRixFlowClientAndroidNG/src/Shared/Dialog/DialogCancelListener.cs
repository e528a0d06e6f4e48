/*
 * Adapts a .NET Action to Android's dialog cancel callback, running it each time the dialog is
 * cancelled.
 */
using System;
using Android.Content;


namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    
    public class DialogCancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
    {
        private readonly Action _action;

        public DialogCancelListener(Action action)
        {
            _action = action;
        }

        public void OnCancel(IDialogInterface dialog)
        {
            _action();
        }
    }
}
