/*
 * Contract for checking whether a plugin code exists or is obsolete.
 */
namespace ElbeRix.Portal.Services
{
    public interface IPluginService
    {
        bool Exists(string code);

        bool IsObsolete(string code);
    }
}
