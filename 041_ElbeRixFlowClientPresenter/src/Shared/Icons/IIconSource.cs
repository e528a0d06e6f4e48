/*
 * Gets an icon of type TIcon from an icon string and side length.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Icons
{
    public interface IIconSource<out TIcon>
    {
        TIcon Get(string iconString, int sideLength);
    }
}
