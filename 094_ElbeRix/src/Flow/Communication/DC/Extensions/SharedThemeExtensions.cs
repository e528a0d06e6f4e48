namespace ElbeRix.Flow.Communication.DC.Extensions
{
	using System;
	using System.Collections.Generic;
	using ElbeRix.Flow.Communication.DC.Administration.Branding;

	public static class SharedThemeExtensions
	{
		/// <summary>
		/// Returns the ColorHexCode of a Theme, formatted as RGB values
		/// </summary>
		/// <param name="rgbAction">Preferably action should implement a conversion from RGB to what ever color type the consuming application Framework uses as its preferred type</param>
		public static void BannerHexCodeAsRgb(this SharedTheme theme, Action<byte, byte, byte> rgbAction)
		{
			// Null theme or null banner code both yield null, which leads to no callback.
			string cleanedHexCode = theme != null ? theme.ColorHexCodeBanner != null ? theme.ColorHexCodeBanner.Replace("#", string.Empty) : null : null;
			
			// The literal text "null" is treated like a missing code.
			if (cleanedHexCode == null || cleanedHexCode == string.Empty || cleanedHexCode == "null")
			{
				return;
			}
			
			// Pads on the right so short codes still give three pairs, e.g. "FF" becomes "FF0000"
			// and yields 255, 0, 0; characters past six are ignored.
			cleanedHexCode = "000000".Insert(0, cleanedHexCode);
			var r = (byte)Convert.ToUInt32(cleanedHexCode.Substring(0, 2), 16);
			var g = (byte)Convert.ToUInt32(cleanedHexCode.Substring(2, 2), 16);
			var b = (byte)Convert.ToUInt32(cleanedHexCode.Substring(4, 2), 16);
			rgbAction(r, g, b);
		}

		/// <summary>
		/// Returns the hex value at a specific location in the hextable in the SubTheme, uses first as default value
		/// </summary>
		public static string HexCodeForIndexOrFirstOrEmpty(this SharedTheme sharedTheme, int index)
		{
			return HexCodeForIndexOrDefault(sharedTheme, index, true);
		}

		/// <summary>
		/// Returns the hex value at a specific location in the hextable in the SubTheme, uses string empty as default value
		/// </summary>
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

			// Exact, case-sensitive match; a null ColorHexCodes list would throw here.
			int i = sharedTheme.ColorHexCodes.IndexOf(hexCode);
			return i > -1 ? i : defaultIndex;
		}

		private static string HexCodeForIndexOrDefault(SharedTheme sharedTheme, int index, bool firstAsDefault)
		{
			List<string> colorHexCodes = sharedTheme != null ? sharedTheme.ColorHexCodes : null;

			if (colorHexCodes == null || colorHexCodes.Count == 0)
			{
				return string.Empty;
			}

			// An out-of-range index falls back to the first code or to empty, per firstAsDefault.
			return
				index >= 0
				&& index < colorHexCodes.Count
					? colorHexCodes[index]
					: firstAsDefault ? colorHexCodes[0] : string.Empty;
		}
	}
}
