/*
 * Maps each item style to a color from the strongest of the three sets. The hex strings are parsed
 * once for each instance. Any that fail to parse come out as white.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class StrongItemStyleToColorConverter : IItemStyleToColorConverter
    {
        private readonly ColorCode _yellow = Parse("#f5ec42");
        private readonly ColorCode _blue = Parse("#6c94e6");
        private readonly ColorCode _green = Parse("#78d162");
        private readonly ColorCode _red = Parse("#e86161");
        private readonly ColorCode _purple = Parse("#b747d6");
        private readonly ColorCode _gray = Parse("#999999");

        public ColorCode Convert(ItemStyleCode style)
        {
            // The six named styles return their stored color. Any other ItemStyleCode value, such
            // as a value added to the enum later, returns white.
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
        /// Otherwise replaces a failed parse with white. This keeps field setup from throwing, so
        /// building the converter cannot fail.
        /// </summary>
        private static ColorCode Parse(string hex) => ColorCode.Parse(hex).Otherwise(ColorCode.White);
    }
}
