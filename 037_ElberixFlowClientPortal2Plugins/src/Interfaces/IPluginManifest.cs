/*
 * Exposes a plugin's code string.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    public interface IPluginManifest
    {
        string Code { get; }
    }
}
