/*
 * Loads an image of type T from a path, as an IMaybe.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IImageLoader<T>
    {
        IMaybe<T> Load(string path);
    }
}
