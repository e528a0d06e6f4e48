/*
 * Login actions: log in with a Response, set the port from an installation, and select a login
 * result.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Login;

public interface ILoginViewMutator
{
    Task<Response> Login();

    void SetPort(LoginInstallation installation);

    Task SelectLoginResult();
}
