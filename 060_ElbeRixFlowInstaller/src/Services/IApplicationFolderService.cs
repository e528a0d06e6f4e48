/*
 * Exposes the temporary, installation and storage folder paths as read-only strings.
 */
namespace ElbeRix.Flow.Installer.Services
{
    public interface IApplicationFolderService
    {
        string TemporaryInstallationFolder { get; }
        string InstallationFolder { get; }
        string StorageFolder { get; }
    }
}
