/*
 * Exposes a UI command that asks the app source to take the session back and then reacts to the
 * result. The thief state is set to hiding whatever the outcome, a failure carrying an error
 * message is shown in a dialog, and only success leads to a device token update.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class TakeBackSessionInvoker : ITakeBackSessionInvoker
    {
        private readonly IAppSource _appSource;
        private readonly IPushTokenService _tokenService;
        private readonly IDialogViewer _dialogFactory;
        private readonly IThiefState _thiefState;

        public TakeBackSessionInvoker(IAppSource appSource, IPushTokenService tokenService,
            IDialogViewer dialogFactory, IThiefState thiefState)
        {
            _appSource = appSource;
            _tokenService = tokenService;
            _dialogFactory = dialogFactory;
            _thiefState = thiefState;
            OnTakeBackSession = new UICommand(TakeBackSession);
        }

        public IUICommand OnTakeBackSession { get; }

        private async Task TakeBackSession()
        {
            var result = await _appSource.TakeBackSession();
            // Set after the call returns but before the result is examined, so it happens even
            // when a dialog follows.
            _thiefState.SetHiding();
            result.IfFailure(failure =>
            {
                // Only the error-message case shows anything; the other three failure cases are
                // handled by doing nothing.
                failure.Switch(
                    errorMessage =>
                    {
                        _dialogFactory.ShowMessageDialog(errorMessage.Message, Actually.No<string>(),
                            Actually.No<IStartableCommand>());
                    },
                    thief =>
                    {
                    },
                    logout =>
                    {
                    },
                    challenge =>
                    {
                    }
                );
            });

            if (result.IsSuccess())
                await _tokenService.TryUpdateDeviceToken();
        }
    }
}
