/*
 * Gathers default settings for KPI widgets as static readonly strings, grouped into font sizes,
 * display types and colours.
 */
using System;

namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public static class KpiWidgetDefaults
    {
        /// <summary>
        /// Sizes are numeric strings such as "12", not ints, so callers must parse them.
        /// </summary>
        public static class FontSizes
        {
            public static readonly string Description = "12";
            public static readonly string Value = "16";
            public static readonly string Unit = "16";
            public static readonly string Trend = "20";
            public static readonly string BottomDataField = "10";
        }

        public static class Type
        {
            public static readonly string TREND = "trend";
            public static readonly string DATA_FIELD = "data_field";
        }

        /// <summary>
        /// Hex colour pairs: Portal1 uses black text on grey, and Portal2 uses white text on blue.
        /// </summary>
        public static class Colour
        {
            public static readonly string TextPortal1 = "#000000";
            public static readonly string BackgroundPortal1 = "#CCCCCC";
            public static readonly string TextPortal2 = "#ffffff";
            public static readonly string BackgroundPortal2 = "#4DAAE1";
        }
    }
}
