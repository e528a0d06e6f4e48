/*
 * Reads and writes application settings that are stored as strings in the metadata's
 * ApplicationMetaData dictionary. Getters route through one lookup helper, which falls back to a
 * default when the metadata, the dictionary or the key is missing. Setters route through a helper
 * that does nothing when there is no dictionary. Typed getters parse the stored text, and
 * multilanguage values are decoded with FromSimpleString. The file also derives a short name from
 * the application name, and converts a stored hex background color into an index into the default
 * theme's colors.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedFlowServerObjectMetaDataExtensions
    {
        /// <summary>
        /// Joins the first character of each space-separated word; repeated spaces produce no empty
        /// words. For example, "Order  entry app" becomes "Oea".
        /// </summary>
        public static string Acronym(string val)
        {
            return val == null ? null : string.Join(string.Empty, val.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]));
        }

        /// <summary>
        /// Upper-cases the acronym of the name. It falls back to "APP" when the name is null, empty
        /// or contains only spaces.
        /// </summary>
        public static string GetDefaultApplicationShortName(this SharedFlowServerObjectMetaData metaData)
        {
            var name = Acronym(metaData?.Name);
            if (!string.IsNullOrEmpty(name))
            {
                return name.ToUpper();
            }
            else
            {
                return "APP";
            }
        }

        /// <summary>
        /// Converts a "BackgroundColor" entry into a "BackgroundColorIndex" entry. An existing
        /// index that parses as greater than zero is kept untouched. Otherwise the color's position
        /// in the default theme is stored. A missing or unmatched color makes IndexOf return -1,
        /// which is clamped to 0.
        /// </summary>
        public static void ReplaceColorWithColorIndex(this SharedFlowServerObjectMetaData metaData)
        {
            if (metaData?.ApplicationMetaData == null)
                return;

            if (metaData.ApplicationMetaData.ContainsKey("BackgroundColorIndex") &&
                int.TryParse(metaData.ApplicationMetaData["BackgroundColorIndex"], out int backgroundColorIndex) && backgroundColorIndex > 0)
            {
                //Colorindex exists and is valid -> leave. Nothing to do anymore 
                return;
            }

            var backgroundColorValue = metaData.ApplicationMetaData.ContainsKey("BackgroundColor") ?
                (metaData.ApplicationMetaData["BackgroundColor"] ?? string.Empty) : string.Empty;

            var colorIndex = SharedTheme.DefaultTheme.ColorHexCodes.IndexOf(backgroundColorValue);
            metaData.ApplicationMetaData["BackgroundColorIndex"] = Math.Max(colorIndex, 0).ToString();

            // Runs whether or not a color entry existed, so after conversion only the index key
            // remains.
            metaData.ApplicationMetaData.Remove("BackgroundColor");
        }

        public static SharedMultilanguageString GetTitleOrNull(this SharedFlowServerObjectMetaData metaData)
        {
            return metaData.GetMultilanguageStringApplicationMetaData("ApplicationName");
        }

        public static SharedMultilanguageString GetDescriptionOrNull(this SharedFlowServerObjectMetaData metaData)
        {
            return metaData.GetMultilanguageStringApplicationMetaData("ApplicationShortDescription");
        }

        public static string GetApplicationShortNameOrNull(this SharedFlowServerObjectMetaData metaData)
        {
            return metaData.GetApplicationMetaDataOrDefault("ApplicationShortName");
        }

        public static void SetApplicationShortName(this SharedFlowServerObjectMetaData metaData, string value)
        {
            metaData.SetStringApplicationMetaData("ApplicationShortName", value);
        }

        public static string GetProcessIdTemplateOrNull(this SharedFlowServerObjectMetaData metaData)
        {
            return metaData.GetApplicationMetaDataOrDefault("ProcessIdTemplate");
        }

        public static void SetProcessIdTemplate(this SharedFlowServerObjectMetaData metaData, string value)
        {
            metaData.SetStringApplicationMetaData("ProcessIdTemplate", value);
        }

        public static string GetIconOrStringEmpty(this SharedFlowServerObjectMetaData metaData)
        {
            return metaData.GetApplicationMetaDataOrDefault("IconStringName", string.Empty);
        }

        /// <summary>
        /// Parses with the invariant culture, so a decimal point is always '.'; a missing key
        /// yields 0. Stored text that is not a number throws a FormatException.
        /// </summary>
        public static double GetOfflineUpdateInterval(this SharedFlowServerObjectMetaData metaData)
        {
            return double.Parse(metaData.GetApplicationMetaDataOrDefault("OfflineUpdateInterval", "0"), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool GetShouldParticipateInMonitoring(this SharedFlowServerObjectMetaData metaData)
        {
            // bool.Parse accepts "true" or "false" in any letter case and throws on any other
            // text; a missing key yields false.
            return bool.Parse(metaData.GetApplicationMetaDataOrDefault("ParticipateInMonitoring", "false"));
        }

        public static int GetBackgroundColorIndex(this SharedFlowServerObjectMetaData metaData)
        {
            // A missing key yields index 0, the same value that ReplaceColorWithColorIndex stores
            // for an unmatched color.
            return int.Parse(metaData.GetApplicationMetaDataOrDefault("BackgroundColorIndex", "0"), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetApplicationCreatedBy(this SharedFlowServerObjectMetaData metaData, string creator)
        {
            if (metaData?.ApplicationMetaData == null)
                return;

            metaData.ApplicationMetaData["CreatedBy"] = creator;
        }

        public static void SetApplicationCreatedDate(this SharedFlowServerObjectMetaData metaData)
        {
            if (metaData?.ApplicationMetaData == null)
                return;

            // Stores today's local date as the day, the abbreviated month name and a four-digit
            // year, formatted with the current culture.
            metaData.ApplicationMetaData["CreatedDate"] = DateTime.Today.ToString("d MMM yyyy");
        }

        /// <summary>
        /// Wraps the raw stored string as a multilanguage string, or returns null when the key is
        /// absent.
        /// </summary>
        private static SharedMultilanguageString GetMultilanguageStringApplicationMetaData(this SharedFlowServerObjectMetaData metaData, string appMetaDataKey)
        {
            var titleString = metaData.GetApplicationMetaDataOrDefault(appMetaDataKey);

            if (titleString != null)
            {
                return SharedMultilanguageStringExtensions.FromSimpleString(titleString);
            }

            return null;
        }

        /// <summary>
        /// The default is returned only when the metadata, the dictionary or the key is missing. A
        /// key that is stored with a null value returns null, not defaultValue.
        /// </summary>
        private static string GetApplicationMetaDataOrDefault(this SharedFlowServerObjectMetaData metaData, string appMetaDataKey, string defaultValue = null)
        {
            if (metaData?.ApplicationMetaData == null)
                return defaultValue;

            if (!metaData.ApplicationMetaData.ContainsKey(appMetaDataKey))
                return defaultValue;

            return metaData.ApplicationMetaData[appMetaDataKey];
        }

        /// <summary>
        /// Silently does nothing when there is no metadata or no dictionary, so the value is not
        /// stored in that case.
        /// </summary>
        private static void SetStringApplicationMetaData(this SharedFlowServerObjectMetaData metaData, string appMetaDataKey, string appMetaDataValue)
        {
            if (metaData?.ApplicationMetaData == null)
                return;

            metaData.ApplicationMetaData[appMetaDataKey] = appMetaDataValue;
        }
    }
}
