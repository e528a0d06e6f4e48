/*
 * Gets and sets the selected LoginInstallation and registers a handler for installation changes.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Login;

public interface IInstallationSelection
{
    LoginInstallation GetInstallation();
    void SetInstallation(LoginInstallation installation);
    void SetOnNewInstallationHandler(Action<LoginInstallation> onInstallationChanged);
}
