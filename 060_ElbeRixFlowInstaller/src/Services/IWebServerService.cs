/*
 * Declares looking up a website's port by its name.
 */
namespace ElbeRix.Flow.Installer.Services
{
    public interface IWebServerService
    {
        int GetPortByWebsiteName(string websiteName);
    }
}
