/*
 * Maps each item style to a fixed color from the mid-strength set. Each converter instance parses
 * the six hex strings once, when it is built. Any string that fails to parse becomes white.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class MediumItemStyleToColorConverter : IItemStyleToColorConverter
    {
        private readonly ColorCode _yellow = Parse("#fbf9aa");
        private readonly ColorCode _blue = Parse("#cbebfd");
        private readonly ColorCode _green = Parse("#cdfce2");
        private readonly ColorCode _red = Parse("#fedadc");
        private readonly ColorCode _purple = Parse("#dadafe");
        private readonly ColorCode _gray = Parse("#e3e3e3");

        public ColorCode Convert(ItemStyleCode style)
        {
            // Yellow, Blue, Green, Red, Purple and Gray each get their own field. Any other
            // ItemStyleCode value falls to the default case and gets white.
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
        /// A parse failure becomes white instead of an error, so a bad hex code shows up as a white
        /// item and nothing throws.
        /// </summary>
        private static ColorCode Parse(string hex) => ColorCode.Parse(hex).Otherwise(ColorCode.White);
    }
}
