using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class DialogViewerExtensions
    {
        /// <summary>
        /// A convenience overload that shows the dialog with no follow-up command.
        /// </summary>
        public static void ShowMessageDialog(this IDialogViewer dv, string message, IMaybe<string> detailText)
        {
            dv.ShowMessageDialog(message, detailText, Actually.No<IStartableCommand>());
        }

        /// <summary>
        /// An information dialog with only a message.
        /// </summary>
        public static void ShowInformationDialog(this IDialogViewer dv, string message)
        {
            dv.ShowMessageDialog(message, Actually.No<string>(), Actually.No<IStartableCommand>());
        }

        /// <summary>
        /// An information dialog with a title line above its message.
        /// </summary>
        public static void ShowInformationDialog(this IDialogViewer dv, string title, string message,
            IMaybe<string> detailText, IMaybe<IStartableCommand> continuation)
        {
            dv.ShowMessageDialog(title + System.Environment.NewLine + message, detailText, continuation);
        }
    }
}
