/*
 * Exposes the application key as a single read-only string.
 */
namespace ElbeRix.Framework.DotNet.ApplicationSettings
{
    public interface IApplicationSettings
    {
        string ApplicationKey { get; }
    }
}
