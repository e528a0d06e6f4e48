/*
 * Translates a color name into a hex color for the web calendar. The name is matched
 * case-insensitively through ToUpper, so "green" and "Green" both give "#008040".
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer;
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar
{
    public class WebCalendarColorMapper
    {
        public string Map(string color)
        {
            switch (color.ToUpper())
            {
                case "GREEN":
                    return "#008040";
                case "PURPLE":
                    return "#8B12AE";
                case "BLUE":
                    return "#128BAE";
                case "RED":
                    return "#AE2212";
                case "YELLOW":
                    return "#FFD307";
                case "GRAY":
                    return "#AAAAAA";
                // Any name not listed above maps to the CSS keyword white.
                default:
                    return "white";
            }
        }
    }
}
