/*
 * Names the client platforms an external app URI is resolved for, as taken by
 * IExternalAppQuerist.Uri and the resolver passed to LaunchExternalApp.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public enum ExternalClient
    {
        Android,
        Ios,
        Uwp,
    }
}
