/*
 * Login screen: credential entries, login availability, errors, and moving to home.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Presenter.Login;

public interface ICredentialsView
{
    void DisplayCredentialError(string message);
    void Initialize(IReadOnlyList<CredentialEntry> credentialEntries, bool canLogin, IExternalScanner externalScanner);
    void UpdateCanLogin(bool canLogin);
    void TransitionToHomeView();
}
