/*
 * Gets a logo as T at a requested width and height.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public interface ILogoSource<out T>
    {
        T Get(int width, int height);
    }
}
