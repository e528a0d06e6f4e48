/*
 * Reads colors from a theme: splits the banner hex code into red, green and blue bytes, and maps
 * between palette indexes and hex codes. A null theme or an empty palette falls back to a default
 * instead of throwing. The two index lookups differ only in whether they fall back to the first
 * code or to empty.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration.Branding;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedThemeExtensions
    {
        public static void BannerHexCodeAsRgb(this SharedTheme theme, Action<byte, byte, byte> rgbAction)
        {
            var hexCode = theme?.ColorHexCodeBanner?.Replace("#", string.Empty);
            // A missing code, an empty one or the literal "null" leaves rgbAction uncalled.
            if (string.IsNullOrEmpty(hexCode) || hexCode == "null")
            {
                return;
            }
            // Appending zeros pads short codes, and only the first six characters are read:
            // "1A2B3C" gives 26, 43, 60 and "ABC" gives AB, C0, 00; non-hex text throws
            // FormatException.
            hexCode = "000000".Insert(0, hexCode);
            byte red = Convert.ToByte(Convert.ToUInt32(hexCode.Substring(0, 2), 16));
            byte green = Convert.ToByte(Convert.ToUInt32(hexCode.Substring(2, 2), 16));
            byte blue = Convert.ToByte(Convert.ToUInt32(hexCode.Substring(4, 2), 16));

            rgbAction(red, green, blue);
        }

        public static string HexCodeForIndexOrFirstOrEmpty(this SharedTheme sharedTheme, int index)
        {
            return HexCodeForIndexOrDefault(sharedTheme, index, true);
        }

        public static string HexCodeForIndexOrEmpty(this SharedTheme sharedTheme, int index)
        {
            return HexCodeForIndexOrDefault(sharedTheme, index, false);
        }

        public static int IndexForHexCodeOrDefault(this SharedTheme sharedTheme, string hexCode, int defaultIndex)
        {
            if (sharedTheme == null)
            {
                return defaultIndex;
            }

            // Matching ignores case, and the first match wins.
            var result = sharedTheme.ColorHexCodes.FindIndex(x => x.Equals(hexCode, StringComparison.OrdinalIgnoreCase));
            if (result == -1)
            {
                return defaultIndex;
            }
            
            return result; 
        }

        private static string HexCodeForIndexOrDefault(SharedTheme sharedTheme, int index, bool firstAsDefault)
        {
            var colorHexcodes = sharedTheme?.ColorHexCodes;

            if (colorHexcodes == null || colorHexcodes.Count == 0)
            {
                return string.Empty;
            }

            // Example: with three codes, index 5 returns either the first code or empty.
            if (index < 0 || index >= colorHexcodes.Count)
            {
                if (firstAsDefault)
                {
                    return colorHexcodes[0];
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return colorHexcodes[index];
            }
        }
    }
}
