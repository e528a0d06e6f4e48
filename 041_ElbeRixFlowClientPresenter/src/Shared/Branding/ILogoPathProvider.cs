/*
 * Provides a logo path as a string.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public interface ILogoPathProvider
    {
        string GetPath();
    }
}
