/*
 * Turns an icon string into a ResolvedIcon by looking up drawables through
 * IconStringResourceIdMapper. A null or empty string gives the default resource. A name without a
 * hyphen maps to a full icon. For "main-second", a background plus a small overlay is used when
 * both exist; otherwise it falls back to the full icon for main, or to the default.
 */
using Android.Content;
using ElbeRix.Framework.Util;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    public class IconResolver : IIconResolver
    {
        private readonly Context _context;
        private readonly IconStringResourceIdMapper _mapper;
        private readonly int _defaultResourceId;

        public IconResolver(Context context, IconStringResourceIdMapper mapper, int defaultResourceId)
        {
            _context = context;
            _mapper = mapper;
            _defaultResourceId = defaultResourceId;
        }

        public ResolvedIcon Resolve(string resource)
        {
            if (string.IsNullOrEmpty(resource))
                return new ResolvedIcon(_context, _defaultResourceId, Actually.No<int>());

            var split = resource.Split('-');
            var main = split.First();
            if (split.Length < 2)
            {
                var result = _mapper.ResourceIdForFullIconString(main, _defaultResourceId);
                return new ResolvedIcon(_context, result, Actually.No<int>());
            }

            // Only the first and last segments are used, so "a-b-c" resolves background "a" with
            // overlay "c".
            var second = resource.Split('-').Last();
            var ids = _mapper.ResourceIdForBigIconString(main);
            return ids.Match(icon =>
                {
                    var secondMaybe = _mapper.ResourceIdForSmallIconString(second);
                    // The background is used only together with an overlay; without one, the full
                    // icon for main is chosen instead.
                    var id = secondMaybe.IsSome() 
                        ? icon
                        : _mapper.ResourceIdForFullIconString(main, _defaultResourceId);
                    return new ResolvedIcon(_context, id, secondMaybe);
                },
                () => new ResolvedIcon(_context, _mapper.ResourceIdForFullIconString(main, _defaultResourceId), Actually.No<int>()));
        }
    }
}
