/*
 * Answers an auth challenge by showing a dialog. The message comes from a supplied function, no
 * details are shown, and the log-out command is attached.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class LogOutAuthChallengeHandler : IConsequenceHandler<AuthChallengeConsequence>
    {
        private readonly IDialogViewer _dialogViewer;
        private readonly IStartableCommand _onLogOut;
        /// <summary>
        /// Invoked on each Handle call and not at construction, so the text is whatever the
        /// function returns when the challenge arrives.
        /// </summary>
        private readonly Func<string> _getAuthChallengeErrorMessage;

        public LogOutAuthChallengeHandler(IDialogViewer dialogViewer, IStartableCommand onLogOut, Func<string> getAuthChallengeErrorMessage)
        {
            _dialogViewer = dialogViewer;
            _onLogOut = onLogOut;
            _getAuthChallengeErrorMessage = getAuthChallengeErrorMessage;
        }

        public void Handle(AuthChallengeConsequence consequence)
        {
            // The consequence itself is not read; every challenge shows the same kind of dialog.
            _dialogViewer.ShowMessageDialog(_getAuthChallengeErrorMessage.Invoke(), Actually.No<string>(), _onLogOut.ToSome());
        }
    }
}
