/*
 * Maps each item style to a color from the palest of the three sets. Each instance parses its six
 * hex fields when it is built. A failed parse gives white.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class WeakItemStyleToColorConverter : IItemStyleToColorConverter
    {
        private readonly ColorCode _yellow = Parse("#fffedb");
        private readonly ColorCode _blue = Parse("#e4fbff");
        private readonly ColorCode _green = Parse("#e4fff0");
        private readonly ColorCode _red = Parse("#ffeeef");
        private readonly ColorCode _purple = Parse("#eeeeff");
        private readonly ColorCode _gray = Parse("#f2f2f2");

        public ColorCode Convert(ItemStyleCode style)
        {
            // Each of the six named styles has its own field. Every other enum value hits the
            // default case and gets white, which is also what a failed parse gives.
            switch (style)
            {
                case ItemStyleCode.Yellow:
                    return _yellow;
                case ItemStyleCode.Blue:
                    return _blue;
                case ItemStyleCode.Green:
                    return _green;
                case ItemStyleCode.Red:
                    return _red;
                case ItemStyleCode.Purple:
                    return _purple;
                case ItemStyleCode.Gray:
                    return _gray;
                default:
                    return ColorCode.White;
            }
        }

        /// <summary>
        /// Shared by all six field initializers. A string ColorCode.Parse rejects becomes white
        /// instead of throwing.
        /// </summary>
        private static ColorCode Parse(string hex) => ColorCode.Parse(hex).Otherwise(ColorCode.White);
    }
}
