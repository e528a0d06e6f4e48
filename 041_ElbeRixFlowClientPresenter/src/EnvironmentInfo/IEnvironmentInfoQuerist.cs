/*
 * Read-only source of the connected server's name, URL and version strings.
 */
namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public interface IEnvironmentInfoQuerist
    {
        string ServerName();
        string ServerUrl();
        string ServerVersion();
    }
}
