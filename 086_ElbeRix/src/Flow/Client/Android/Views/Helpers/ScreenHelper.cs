/*
 * Counts a device as a tablet when the screen-size class in its resource configuration is large or
 * extra large; smaller classes count as non-tablet.
 */
using Android.Content;
using Android.Content.Res;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class ScreenHelper
    {
        public static bool IsTablet(Context context)
        {
            bool xlarge = ((context.Resources.Configuration.ScreenLayout & ScreenLayout.SizeMask)== ScreenLayout.SizeXlarge);
            bool large = ((context.Resources.Configuration.ScreenLayout &
                ScreenLayout.SizeMask) == ScreenLayout.SizeLarge);

            return (xlarge || large);
        }
    }
}
