/*
 * Identifies a plugin by a code string and a description.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface IPluginManifest
    {
        string Code { get; }

        string Description { get; }
    }
}
