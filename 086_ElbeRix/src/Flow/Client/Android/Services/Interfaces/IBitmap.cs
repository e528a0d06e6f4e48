/*
 * Exposes a bitmap's width and height as methods rather than as properties.
 */
namespace ElbeRix.Flow.Client.Android.Services.Interfaces
{
    public interface IBitmap
    {
        int Width();
        int Height();
    }
}
