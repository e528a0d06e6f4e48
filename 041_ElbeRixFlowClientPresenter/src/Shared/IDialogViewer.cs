/*
 * Shows a message dialog with optional details and an optional follow-up command, or a two-button
 * question dialog with actions.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IDialogViewer
    {
        void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand> continuation);

        /// <summary>
        /// setCancelAction defaults to true when left out.
        /// </summary>
        void ShowQuestionDialog(string title, string message,
            bool cancelable, string positiveText, string negativeText,
            System.Action onPositiveAction, System.Action onNegativeAction, bool setCancelAction = true);
    }

}
