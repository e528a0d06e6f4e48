/*
 * Builds Android alert dialogs from values held in fields: the static NewInstance factories fill
 * the fields, OnCreateDialog turns them into texts and buttons, and OnCancel can route a cancel to
 * the negative action. The message form has one button and the question form two, while the
 * selection fragment lists items and reports the tapped index.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Views
{
    /// <summary>
    /// A message (with its detail below it) or a yes/no question, as a dialog fragment.
    /// </summary>
    public class AlertDialogFragment : DialogFragment
    {
        private string _title;
        private string _message;
        private string _positiveText;
        /// <summary>
        /// Stays none for the message form, which leaves that form with only the positive button.
        /// </summary>
        private IMaybe<string> _negativeText = Actually.No<string>();
        private Action _onPositive;
        private Action _onNegative;
        private bool _setCancelAction;

        /// <summary>
        /// Detail is joined after a blank line, so message "Saved" and detail "2 rows" show as
        /// "Saved", an empty line, then "2 rows"; the close action serves both as the positive
        /// action and as the cancel action.
        /// </summary>
        public static AlertDialogFragment NewInstance(string title, string message, IMaybe<string> detail, bool cancelable,
            string closeText, Action onCloseAction, bool setCancelAction) =>
            new()
            {
                _title = title,
                _message = detail.Match(d => message + "\n\n" + d, () => message),
                _positiveText = closeText,
                _onPositive = onCloseAction,
                _onNegative = onCloseAction,
                _setCancelAction = setCancelAction,
                Cancelable = cancelable
            };

        /// <summary>
        /// The negative text is always wrapped as some, so the question form always gets a negative
        /// button.
        /// </summary>
        public static AlertDialogFragment NewInstance(string title, string message, bool cancelable, string positiveText,
            string negativeText, Action onPositiveAction, Action onNegativeAction, bool setCancelAction) =>
            new()
            {
                _title = title,
                _message = message,
                _positiveText = positiveText,
                _negativeText = negativeText.ToSome(),
                _onPositive = onPositiveAction,
                _onNegative = onNegativeAction,
                _setCancelAction = setCancelAction,
                Cancelable = cancelable
            };

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new global::Android.App.AlertDialog.Builder(Activity)
                .SetTitle(_title)
                .SetMessage(_message)
                .SetCancelable(Cancelable)
                .SetPositiveButton(_positiveText, (_, _) => _onPositive?.Invoke());
            _negativeText.IfSome(text => builder.SetNegativeButton(text, (_, _) => _onNegative?.Invoke()));
            return builder.Create();
        }

        public override void OnCancel(global::Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            // A cancel by back press or by a touch outside, possible only while Cancelable is
            // true, runs the negative action only when setCancelAction was passed; otherwise the
            // dialog just closes.
            if (_setCancelAction)
            {
                _onNegative?.Invoke();
            }
        }
    }

    /// <summary>
    /// A list of items to pick one from, as a dialog fragment.
    /// </summary>
    public class AlertSelectionDialogFragment : DialogFragment
    {
        private string _title;
        private string[] _items;
        private Action<int> _onItemSelected;

        public static AlertSelectionDialogFragment NewInstance(string title, bool cancelable, string[] items, Action<int> onItemSelectedAction) =>
            new() { _title = title, _items = items, _onItemSelected = onItemSelectedAction, Cancelable = cancelable };

        /// <summary>
        /// e.Which is the index into items of the tapped row; a cancel reports nothing.
        /// </summary>
        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) =>
            new global::Android.App.AlertDialog.Builder(Activity)
                .SetTitle(_title)
                .SetCancelable(Cancelable)
                .SetItems(_items, (_, e) => _onItemSelected?.Invoke(e.Which))
                .Create();
    }
}
