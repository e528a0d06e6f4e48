using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

/// <summary>
/// Service for navigation-app actions (e.g. starting an app).
/// </summary>
public interface INavAppService
{
    /// <summary>
    /// Prepares the start of the latest available version of the app.
    /// </summary>
    Task<AppLaunchResult> PrepareStartLatest(AppId appId);

    /// <summary>
    /// Prepares the start of a specific (maybe not the latest) version of the app.
    /// </summary>
    Task<AppLaunchResult> PrepareStartForVersion(AppVersionReference appVersionReference);
}
