/*
 * Finds drawable resource ids by naming pattern: w_{name} for full icons, w_{name}_bg for
 * backgrounds and w_small_{name} for overlays. GetIdentifier returns 0 when no drawable matches,
 * and a null context or resources also gives 0. Only positive ids count as found.
 */
using Android.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    public class IconStringResourceIdMapper
    {
        private readonly Context _context;

        public IconStringResourceIdMapper(Context context)
        {
            _context = context;
        }

        public int ResourceIdForFullIconString(string iconString, int fallback)
        {
            try
            {
                var id = _context?.Resources?.GetIdentifier($"w_{iconString}", "drawable", _context.PackageName) ?? 0;
                // Zero, a missing match and an exception all give the caller's fallback id.
                return id > 0 ? id : fallback;
            }
            catch
            {
                return fallback;
            }
        }

        public IMaybe<int> ResourceIdForBigIconString(string iconString)
        {
            var id = 0;
            try
            {
                id = _context?.Resources?.GetIdentifier($"w_{iconString}_bg", "drawable", _context.PackageName) ?? 0;
            }
            catch
            {
                // -1 is not positive, so a failed lookup comes back as none, just like a missing
                // drawable.
                id = -1;
            }
            return id > 0 ? id.ToSome() : Actually.No<int>();
        }

        public IMaybe<int> ResourceIdForSmallIconString(string iconString)
        {
            var id = 0;
            try
            {
                id = _context?.Resources?.GetIdentifier($"w_small_{iconString}", "drawable", _context.PackageName) ?? 0;
            }
            catch
            {
                id = -1;
            }
            return id > 0 ? id.ToSome() : Actually.No<int>();
        }
    }
}
