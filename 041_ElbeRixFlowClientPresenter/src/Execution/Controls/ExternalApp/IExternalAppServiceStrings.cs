/*
 * Supplies error texts for external app handling: a general error, an invalid URI, missing
 * configuration and a requested app that is not installed.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalAppServiceStrings
    {
        string Error { get; }
        string InvalidUri { get; }
        string MissingConfiguration { get; }
        string RequestedAppNotInstalledError { get; }
    }
}
