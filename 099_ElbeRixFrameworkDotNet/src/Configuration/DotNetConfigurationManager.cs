using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Framework.DotNet.Configuration
{
    /// <summary>
    /// Manage .NET App.exe.config file settings
    /// </summary>
    public class DotNetConfigurationManager : IConfigurationManager
    {
        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="configurationProvider">IConfigurationProvider interface</param>
        public DotNetConfigurationManager(IConfigurationProvider configurationProvider)
        {
            ConfigurationProvider = configurationProvider;
        }

        /// <summary>
        /// Used for both reading and writing, e.g. 05/03/2024 14:07:09, with day before month.
        /// </summary>
        private const string DATE_FORMAT = "dd/MM/yyyy HH:mm:ss";

        /// <summary>
        /// IConfigurationProvider interface
        /// </summary>
        public IConfigurationProvider ConfigurationProvider { get; }

        /// <summary>
        /// Gets a string setting from the application settings.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public string GetStringSetting(string settingName)
        {
            return ConfigurationManager.AppSettings[settingName];
        }
        

        /// <summary>
        /// Gets a string setting from the application settings.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="defaultValue">If it doesn't exist, return as default.</param>
        public string GetStringSetting(string settingName, string defaultValue)
        {
            // Checks the key exists so that a present key with an empty value returns that value,
            // not the default.
            return ConfigurationManager.AppSettings.AllKeys.Contains(settingName)
                       ? ConfigurationManager.AppSettings[settingName]
                       : defaultValue;
        }


        /// <summary>
        /// Gets the bool setting.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public bool GetBoolSetting(string settingName)
        {
            bool returnValue;
            // False when the key is missing or its value is not "true" or "false", ignoring case.
            return (ConfigurationManager.AppSettings.AllKeys.Contains(settingName) &&
                    Boolean.TryParse(ConfigurationManager.AppSettings[settingName], out returnValue))
                   && returnValue;
        }

        /// <summary>
        /// Gets the date time setting.
        /// </summary>
        /// <param name="configKey">The config key.</param>
        public DateTime GetDateTimeSetting(string configKey)
        {
            // Reloads the section from disk so values written by SetDateTimeSetting are seen
            // without a restart.
            ConfigurationManager.RefreshSection("appSettings");
            var returnVal = ConfigurationManager.AppSettings[configKey];
            // A missing or empty value gives DateTime.MinValue; any other text must match
            // DATE_FORMAT exactly or ParseExact throws.
            return !string.IsNullOrEmpty(returnVal)
                       ? DateTime.ParseExact(returnVal, DATE_FORMAT, CultureInfo.InvariantCulture)
                       : DateTime.MinValue;
        }

        /// <summary>
        /// Sets the date time setting.
        /// </summary>
        /// <param name="configKey">The config key.</param>
        /// <param name="value">The value.</param>
        public void SetDateTimeSetting(string configKey, DateTime value)
        {
            System.Configuration.Configuration config = ConfigurationProvider.GetConfiguration();
            // Throws if the key is not already present in the file, because the setting is updated
            // in place rather than added.
            config.AppSettings.Settings[configKey].Value = value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
            // Saves only changed entries, then refreshes the cached section so the next read sees
            // the new value.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }


        /// <summary>
        /// Gets the int setting.
        /// </summary>
        /// <param name="configKey">The config key.</param>
        /// <param name="defaultValue">The default value.</param>
        public int GetIntSetting(string configKey, int defaultValue)
        {
            ConfigurationManager.RefreshSection("appSettings");
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(configKey))
                return defaultValue;
            int value;
            // NumberStyles.Any accepts thousands separators and currency signs, so "1,000" reads
            // as 1000; out-of-range values fall back to the default.
            return int.TryParse(ConfigurationManager.AppSettings[configKey], NumberStyles.Any, CultureInfo.InvariantCulture, out value)
                       ? value
                       : defaultValue;
        }

        /// <summary>
        /// Same rules as GetIntSetting, for values beyond the int range.
        /// </summary>
        public long GetLongSetting(string configKey, long defaultValue)
        {
            ConfigurationManager.RefreshSection("appSettings");
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(configKey))
                return defaultValue;
            long value;
            return long.TryParse(ConfigurationManager.AppSettings[configKey], NumberStyles.Any, CultureInfo.InvariantCulture, out value)
                       ? value
                       : defaultValue;
        }
    }
}
