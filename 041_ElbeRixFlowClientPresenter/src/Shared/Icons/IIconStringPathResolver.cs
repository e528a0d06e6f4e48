/*
 * Resolves an icon string and side length to a path.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Icons
{
    public interface IIconStringPathResolver
    {
        string GetPath(string iconString, int sideLength);
    }
}
