/*
 * Shows the logged-out consequence's message in a dialog without details, passing the log-out
 * command along with it.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class LoggedOutConsequenceHandler : IConsequenceHandler<LoggedOutConsequence>
    {
        private readonly IDialogViewer _dialogViewer;
        private readonly IStartableCommand _onLogOut;

        public LoggedOutConsequenceHandler(IDialogViewer dialogViewer, IStartableCommand onLogOut)
        {
            _dialogViewer = dialogViewer;
            _onLogOut = onLogOut;
        }

        public void Handle(LoggedOutConsequence consequence)
        {
            // The text comes from the consequence, unlike the auth-challenge handler, which
            // obtains its message from a function.
            _dialogViewer.ShowMessageDialog(consequence.Message, Actually.No<string>(), _onLogOut.ToSome());
        }
    }
}
