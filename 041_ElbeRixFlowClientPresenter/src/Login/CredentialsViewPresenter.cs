/*
 * Collects one password per required credential for a user and submits them as a login once every
 * credential has a password. The constructor seeds a dictionary, keyed by system name, with
 * empty-password entries from the querist. EnterPassword replaces an entry and refreshes the
 * view's login flag. Login picks the mutator call that matches the login type, and on success
 * updates the device token and then moves to the home view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class CredentialsViewPresenter : PagePresenter<ICredentialsView>, ICredentialsViewPresenter
    {
        private readonly Dictionary<string, CredentialEntry> _entries;
        private readonly string _userId;
        private readonly LoginType _loginType;
        private readonly string _token;
        private readonly ILoginViewMutator<CommandResult> _mutator;
        private readonly IExternalScanner _externalScanner;

        public CredentialsViewPresenter(string userId, LoginType loginType, string token,
            ILoginViewQuerist querist, ILoginViewMutator<CommandResult> mutator, IExternalScanner externalScanner)
        {
            _userId = userId;
            _loginType = loginType;
            _token = token;
            _mutator = mutator;
            _externalScanner = externalScanner;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnEnterPassword = new ActionStartableCommand<CredentialEntry>(EnterPassword);
            OnLogin = new UICommand(Login);
            // Entries start with an empty password, so CanLogin stays false until each one is
            // replaced. OtherwiseNew supplies the fallback when the querist yields no credentials.
            _entries = querist.RequiredCredentialsFor(userId).Select(credentials =>
                credentials.Credentials.ToDictionary(c => c.SystemName, c => new CredentialEntry(c, ""))).OtherwiseNew();
        }

        public IStartableCommand OnInitialize { get; }

        public IStartableCommand<CredentialEntry> OnEnterPassword { get; }

        public IUICommand OnLogin { get; }

        private void Initialize()
        {
            View.Post(view => view.Initialize(_entries.Values.ToList(), CanLogin(), _externalScanner));
        }

        private void EnterPassword(CredentialEntry entry)
        {
            // The dictionary is keyed by system name, so a new entry for a known credential
            // overwrites the old one, while an unknown system name adds a new entry.
            _entries[entry.Credential.SystemName] = entry;
            View.Post(view => view.UpdateCanLogin(CanLogin()));
        }

        private async Task Login()
        {
            if (!CanLogin())
            {
                return;
            }

            var loginResult = await GetLoginResult();
            if (loginResult.IsSuccess())
            {
                await _mutator.UpdateDeviceToken();
                View.Post(view => view.TransitionToHomeView());
            }
        }

        private async Task<CommandResult> GetLoginResult()
        {
            // Regular sends no token, Azure passes the token as the bearer argument, and OpenId
            // sends it through the separate OIDC call with the token first.
            switch (_loginType)
            {
                case LoginType.Regular:
                    return await _mutator.LogIn(_userId, _entries.Values); 
                case LoginType.Azure:
                    return await _mutator.LogIn(_userId, _entries.Values, _token);
                case LoginType.OpenId:
                    return await _mutator.LogInOidc(_token, _entries.Values);
                default:
                    throw new System.InvalidProgramException("Login type not handled.");
            }
        }

        private bool CanLogin()
        {
            // An empty dictionary makes All return true, so a user with no required credentials
            // can log in at once.
            return _entries.Values.All(e => !string.IsNullOrEmpty(e.Password));
        }
    }
}
