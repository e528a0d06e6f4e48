/*
 * Runs the OIDC login again for a given configuration, with the attempt shown through the
 * authenticator dialog viewer.
 */
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents;

public class WebReAuthenticator : IReAuthenticator
{
    readonly IOidcLoginHandler _loginHandler;
    private readonly AuthenticatorDialogViewer _authenticatorDialogViewer;

    public WebReAuthenticator(IOidcLoginHandler loginHandler, AuthenticatorDialogViewer authenticatorDialogViewer)
    {
        _loginHandler = loginHandler;
        _authenticatorDialogViewer = authenticatorDialogViewer;
    }

    public Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(OidcConfiguration config)
    {
        // The login is passed as a delegate, so the dialog viewer decides when it starts. The
        // configuration is wrapped as a present value for the OpenIdHandler.
        return _authenticatorDialogViewer.Show(() => _loginHandler.Authenticate(new OpenIdHandler(config.ToSome())));
    }
}
