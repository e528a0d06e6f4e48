/*
 * Translates between the login-screen installation values and the core installation values in both
 * directions. Trunk maps to Dev, and the other members map to the member of the same name. Any
 * value outside the four named cases falls back to Live in either direction.
 */
using Installation = Client.Core.Installation;
using LoginInstallation = ElbeRix.Flow.Client.Presenter.Values.LoginInstallation;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public static class InstallationExtensions
{
    public static Installation Convert(this LoginInstallation installation)
    {
        return installation switch
        {
            LoginInstallation.Trunk => Installation.Dev,
            LoginInstallation.Qa => Installation.Qa,
            LoginInstallation.Stage => Installation.Stage,
            LoginInstallation.Live => Installation.Live,
            _ => Installation.Live
        };
    }

    public static LoginInstallation Convert(this Installation installation)
    {
        return installation switch
        {
            Installation.Dev => LoginInstallation.Trunk,
            Installation.Qa => LoginInstallation.Qa,
            Installation.Stage => LoginInstallation.Stage,
            Installation.Live => LoginInstallation.Live,
            _ => LoginInstallation.Live
        };
    }
}
