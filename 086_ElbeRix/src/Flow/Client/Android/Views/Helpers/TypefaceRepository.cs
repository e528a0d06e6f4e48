/*
 * Loads Oswald.ttf from assets on the first call and caches it statically; later calls return the
 * cache, ignoring their argument.
 */
using Android.Content.Res;
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    static class TypefaceRepository
    {
        private static Typeface oswald;

        public static Typeface OswaldTypeface(AssetManager assets)
        {
            if (oswald == null)
            {
                oswald = Typeface.CreateFromAsset(assets, "Oswald.ttf");
            }

            return oswald;
        }
    }
}
