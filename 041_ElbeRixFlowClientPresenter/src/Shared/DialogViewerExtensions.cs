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
    }
}
