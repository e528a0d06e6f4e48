/*
 * Holds a GPS position and converts it to and from text. All text uses the fixed en-GB culture, so
 * the format does not change with the device's locale.
 */
using ElbeRix.Framework.Util;
using System.Globalization;

namespace ElbeRix.Flow.Client.Presenter.Shared.Gps
{
    public class GpsLocation
    {
        public const string NoneValue = "Lat: --.--, Long: --.--";

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }

        /// <summary>
        /// Rounds to two decimals for display; for example, 51.50734 shows as "Lat: 51.51".
        /// </summary>
        public override string ToString() => "Lat: " + Latitude.ToString("N2", Culture) + ", Long: " + Longitude.ToString("N2", Culture);
        /// <summary>
        /// Writes full precision as "lat, long", the form Parse reads back.
        /// </summary>
        public string ToValueString() => Latitude.ToString(Culture) + ", " + Longitude.ToString(Culture);

        public static IMaybe<GpsLocation> Parse(string value)
        {
            if (string.IsNullOrEmpty(value)) return Actually.No<GpsLocation>();

            // A comma inside a number would split it too, so each part must be a plain number with
            // "." as the decimal point.
            string[] parts = value.Split(',');

            // Empty or null input, and anything not in exactly two parts, gives None.
            if (parts.Length != 2) return Actually.No<GpsLocation>();

            // NumberStyles.Any allows the space after the comma. For example, "51.5, -0.12" gives
            // latitude 51.5 and longitude -0.12. Altitude is not parsed and stays 0.
            if (double.TryParse(parts[0], NumberStyles.Any, Culture, out double lat) &&
                double.TryParse(parts[1], NumberStyles.Any, Culture, out double lng))
            {
                return new GpsLocation { Latitude = lat, Longitude = lng }.ToSome();
            }
            return Actually.No<GpsLocation>();
        }

        private static readonly CultureInfo Culture = new CultureInfo("en-GB");
    }
}
