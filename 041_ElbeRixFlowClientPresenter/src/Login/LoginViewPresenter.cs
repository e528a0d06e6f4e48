/*
 * Drives the login page: it creates the commands the view triggers and offers sign-in methods
 * according to what the server supports. It runs user-name, OpenID Connect and Azure sign-in
 * through the mutator, then sends the view to the credentials page when more external credentials
 * are required, or to the home page otherwise. Initialize must run before the OpenID and Azure
 * commands can act, because it is what fills the two handler properties. User-name and OpenID
 * sign-ins run inside a busy wrapper so the view can show progress. Server auth challenges arrive
 * through a subscription and may replay a user-name login with the remembered user id.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class LoginViewPresenter : PagePresenter<ILoginView>, ILoginViewPresenter
    {
        /// <summary>
        /// When OpenID sign-in decides whether the credentials page is needed, credentials with
        /// this system name are not counted.
        /// </summary>
        public const string FlowCredentialName = "Flow";
        private readonly ILoginViewQuerist _querist;
        private readonly ILoginViewMutator<CommandResult> _mutator;
        private readonly IUserIdMemory _userIdMemory;
        private readonly IDeepLinkService _deepLinkService;
        private readonly IOidcLoginHandler _oidcLoginHandler;
        private readonly ILoginStrings _strings;
        private readonly IExternalScanner _externalScanner;
        private readonly IRequestCredentialService _requestCredentialService;
        /// <summary>
        /// Called first on disconnect, so stored authentication is dropped before the remembered
        /// user id is cleared.
        /// </summary>
        private readonly System.Action _clearAuthenticationContainer;
        private readonly IUIThreadRunner _uiThreadRunner;
        private readonly IAuthenticationCallbackHandler _authenticationCallbackHandler;
        private readonly ILoggingOutState _loggingOutState;
        private readonly IAppConfigurationService _appConfigurationService;
        /// <summary>
        /// Stays empty unless the server supports OpenID Connect sign-in, so the matching
        /// command does nothing.
        /// </summary>
        private IMaybe<IOidcHandler> OpenIdHandler { get; set; } = Actually.No<IOidcHandler>();
        /// <summary>
        /// Stays empty unless the server supports Azure sign-in, so the matching command does nothing.
        /// </summary>
        private IMaybe<IOidcHandler> AzureLoginHandler { get; set; } = Actually.No<IOidcHandler>();
        /// <summary>
        /// Holds the last busy state sent to the view; UpdateBusyness compares against it, so
        /// repeated calls with the same value post nothing.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Set at the start of the user-name, OpenID and Azure sign-ins; an auth challenge replays
        /// a login only when this is Regular.
        /// </summary>
        private LoginType _lastLoginType;

        public LoginViewPresenter(ILoginViewQuerist querist,
            ILoginViewMutator<CommandResult> mutator, 
            IUserIdMemory userIdMemory, 
            IDeepLinkService deepLinkService,
            IOidcLoginHandler loginHandler,
            ILoginStrings strings,
            IExternalScanner externalScanner,
            ISubscribable<AuthChallengeConsequence> authChallengeSubscriber,
            IRequestCredentialService requestCredentialService,
            System.Action clearAuthenticationContainer,
            IUIThreadRunner uiThreadRunner, 
            IAuthenticationCallbackHandler authenticationCallbackHandler,
            ILoggingOutState loggingOutState,
            IAppConfigurationService appConfigurationService)
        {
            _querist = querist;
            _mutator = mutator;
            _deepLinkService = deepLinkService;
            _oidcLoginHandler = loginHandler;
            _strings = strings;
            _externalScanner = externalScanner;
            _requestCredentialService = requestCredentialService;
            _clearAuthenticationContainer = clearAuthenticationContainer;
            _uiThreadRunner = uiThreadRunner;
            _authenticationCallbackHandler = authenticationCallbackHandler;
            _loggingOutState = loggingOutState;
            _appConfigurationService = appConfigurationService;
            _userIdMemory = userIdMemory;

            OnInitialize = new ActionStartableCommand(Initialize);
            OnStarted = new ActionStartableCommand<InitializationMode>(Started);
            OnLoginByUserName = new ActionStartableCommand<string>(LoginByUserName);
            OnLoginByAzure = new ActionStartableCommand(LoginByAzure);
            OnLoginByOpenId = new ActionStartableCommand(LoginByOpenId);
            OnChangeUserName = new ActionStartableCommand<string>(ChangeUserName);
            OnDisconnect = new ActionStartableCommand<IDialogViewer>(Disconnect);
            // Subscribing in the constructor means a challenge can reach HandleAuthChallenge
            // before Initialize has run.
            authChallengeSubscriber.Subscribe(HandleAuthChallenge);
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand<InitializationMode> OnStarted { get; }
        public IStartableCommand<string> OnLoginByUserName { get; }
        public IStartableCommand OnLoginByAzure { get; }
        public IStartableCommand OnLoginByOpenId { get; }
        public IStartableCommand<IDialogViewer> OnDisconnect { get; }
        public IStartableCommand<string> OnChangeUserName { get; }

        private void Initialize()
        {
            if (_querist.SupportsOpenIdConnectLogin())
            {
                OpenIdHandler = Actually.Yes<IOidcHandler>(new OpenIdHandler(_querist.GetOidcConfig()));
            }

            if (_querist.SupportsAzureLogin())
            {
                // Kept apart from the OpenID handler, so both can be supported at once.
                AzureLoginHandler = Actually.Yes<IOidcHandler>(new AzureHandler(_querist.GetOidcConfig()));
            }

            _loggingOutState.LoggingOut = false;
            
            // The user name shown is the remembered user id, or else the configured user name, or
            // else an empty string.
            View.Post(view => view.Initialize(_userIdMemory.Get().Otherwise(_appConfigurationService.GetUserName().Otherwise(string.Empty)), _querist.SupportsOpenIdConnectLogin(), _querist.SupportsNormalLogin(), _querist.SupportsAzureLogin(), _querist.ServerName(), _querist.ServerAddress(), _externalScanner));
            UpdateBusyness(_busy);
        }
        
        private void Started(InitializationMode mode)
        {
            // OpenID sign-in starts by itself only when it is the sole method offered, no pending
            // deep link already carries an OpenID login and the mode requires initialization. For
            // example, with OpenID supported, normal login not supported, no deep-link event and
            // mandatory mode, the view is told to start.
            if (_querist.SupportsOpenIdConnectLogin() &&
                !_querist.SupportsNormalLogin() && 
                !_deepLinkService.ContainsEvent(DeepLinkType.OpenIdLogin) &&
                mode == InitializationMode.InitializationMandatory)
            {
                View.Post(view => view.StartOpenIdLogin());
            }
        }

        private void UpdateBusyness(bool status)
        {
            // For example, with _busy false, UpdateBusyness(true) posts true, and a second
            // UpdateBusyness(true) returns at once.
            if (_busy == status) return;
            _busy = status;
            View.Post(v => v.UpdateBusyness(_busy));
        }

        private async Task WhileBusy(System.Func<Task> task)
        {
            // The finally block clears the busy flag even when the task throws, so the view is not
            // left showing progress after a failure.
            try
            {
                UpdateBusyness(true);
                await task();
            }
            finally
            {
                UpdateBusyness(false);
            }
        }
        
        private void HandleAuthChallenge(AuthChallengeConsequence consequence)
        {
            // Asks for credentials of the challenged authentication type; only Basic replies that
            // carry a user name have any effect, and the callback returns an already completed
            // task.
            _requestCredentialService.RequestCredentials(consequence.AuthenticationType, (type, user) =>
            {
                if (type == HttpAuthenticationType.Basic && user.TryGetValue(out var username))
                {
                    // If a user id is already remembered, the login is replayed with that id and
                    // the entered name is ignored; otherwise the entered name is stored, shown in
                    // the view on the UI thread and then used.
                    _userIdMemory.Get().Switch(HandleBasicAuthentication, () =>
                    {
                        _userIdMemory.Put(username);
                        _uiThreadRunner.Run(() => View.Post(v => v.UpdateUserName(username)));
                        HandleBasicAuthentication(username);
                    });
                }

                return Task.CompletedTask;
            });
        }

        private void HandleBasicAuthentication(string user)
        {
            // Only a previous user-name sign-in is replayed; OpenID and Azure sessions are not
            // restarted by a Basic challenge.
            if (_lastLoginType == LoginType.Regular)
            {
                LoginByUserName(user);
            }
        }
        
        private async void LoginByUserName(string userId)
        {
            await WhileBusy(async () =>
            {
                _lastLoginType = LoginType.Regular;
                // The external-credential check must succeed first; otherwise nothing more happens
                // and the busy flag is released.
                if (await _mutator.CheckRequiredExternalCredentials(userId, LoginType.Regular).IsSuccess())
                {
                    // If the user has any required credential, the view goes to the credentials
                    // page with an empty token; with none, or with no answer from the querist,
                    // login goes ahead directly with no credentials.
                    if (_querist.RequiredCredentialsFor(userId).Select(c => c.Credentials.Any()).Otherwise(false))
                    {
                        View.Post(view => view.TransitionToCredentialsView(_querist.ServerAddress(), userId, LoginType.Regular, string.Empty));
                    }
                    else if (await _mutator.LogIn(userId, Enumerable.Empty<CredentialEntry>(), string.Empty).IsSuccess())
                    {
                        await TransitionToHomeView();
                    }
                }
            });
        }
        
        private void LoginByOpenId()
        {
            // Does nothing when Initialize found no OpenID support.
            OpenIdHandler.IfSome(LoginWithOpenIdHandler);
        }

        private void LoginByAzure()
        {
            AzureLoginHandler.IfSome(LoginWithAzureHandler);
        }
        
        private async void LoginWithOpenIdHandler(IOidcHandler handler)
        {
            await WhileBusy(async () =>
            {
                _lastLoginType = LoginType.OpenId;
                // The OIDC exchange runs first, and the user name and identity token are then read
                // back from the querist rather than taken from the call's result.
                if ((await _mutator.OidcLogIn(_oidcLoginHandler, handler)).IsSuccess())
                {
                    // A missing result gives empty strings, and these are still passed to the
                    // credential check.
                    string username = _querist.GetOidcLoginResult().Select(r=> r.UserName).Otherwise(string.Empty);
                    string token = _querist.GetOidcLoginResult().Select(r => r.IdentityToken).Otherwise(string.Empty);
                    
                    if (await _mutator.CheckRequiredExternalCredentials(username, LoginType.OpenId).IsSuccess())
                    {
                        // Unlike the user-name and Azure paths, credentials named Flow are not
                        // counted here, so a user who needs only Flow credentials signs in
                        // directly with the identity token.
                        if (_querist.RequiredCredentialsFor(username).Select(c=> c.Credentials.Any(x => x.SystemName != FlowCredentialName)).Otherwise(false))
                        {
                            View.Post(view => view.TransitionToCredentialsView(_querist.ServerAddress(), username, LoginType.OpenId, token));
                        }
                        else if (await _mutator.LogInOidc(token, Enumerable.Empty<CredentialEntry>()).IsSuccess())
                        {
                            await TransitionToHomeView();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Follows the same steps as the OpenID path, but it uses the access token, counts every
        /// required credential and finishes with LogIn rather than LogInOidc. It does not run
        /// inside WhileBusy, so the view gets no busy updates.
        /// </summary>
        private async void LoginWithAzureHandler(IOidcHandler handler)
        {
            _lastLoginType = LoginType.Azure;
            if ((await _mutator.OidcLogIn(_oidcLoginHandler, handler)).IsSuccess())
            {
                string username = _querist.GetOidcLoginResult().Select(r=> r.UserName).Otherwise(string.Empty);
                string token = _querist.GetOidcLoginResult().Select(r=> r.AccessToken).Otherwise(string.Empty);
                
                if (await _mutator.CheckRequiredExternalCredentials(username, LoginType.Azure).IsSuccess())
                {
                    if (_querist.RequiredCredentialsFor(username).Select(c=>c.Credentials.Any()).Otherwise(false))
                    {
                        View.Post(view => view.TransitionToCredentialsView(_querist.ServerAddress(), username, LoginType.Azure, token));
                    }
                    else if (await _mutator.LogIn(username, Enumerable.Empty<CredentialEntry>(), token).IsSuccess())
                    {
                        await TransitionToHomeView();
                    }
                }
            }
        }
        
        private async Task TransitionToHomeView()
        {
            // The device token is updated before the view moves on, so the home page appears only
            // after that call has completed.
            await _mutator.UpdateDeviceToken();
            View.Post(v => v.TransitionToHomeView());
        }
        
        private void ChangeUserName(string userName)
        {
            _userIdMemory.Put(userName);
        }

        private void Disconnect(IDialogViewer dialogViewer)
        {
            // Only the Yes answer disconnects; the No answer does nothing.
            dialogViewer.ShowQuestionDialog(
                        _strings.Disconnect,
                        _strings.AreYouSure,
                        true,
                        _strings.Yes,
                        _strings.No,
                        () => { Disconnect(); },
                        () => { },
                        true);
        }

        private async Task Disconnect()
        {
            // Authentication storage and the remembered user id are cleared locally first; the
            // server disconnect is then awaited, and only after it completes does the view move to
            // the unconnected page.
            _clearAuthenticationContainer();
            _userIdMemory.Clear();
            await _mutator.Disconnect();
            View.Post(v => v.TransitionToUnconnectedView());
        }
    }

}
