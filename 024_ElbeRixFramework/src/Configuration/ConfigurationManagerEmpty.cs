/*
 * Stands in for a real settings store, so code that depends on IConfigurationManager runs with no
 * configuration at all. Every key argument is ignored and nothing is stored: SetDateTimeSetting
 * discards its value, so a later GetDateTimeSetting for the same key still returns
 * DateTime.MinValue. Behind DiagnosticConfiguration it leaves diagnostic logging off, because
 * GetBoolSetting returns false.
 */
using System;

namespace ElbeRix.Framework.Configuration
{
    /// <summary>
    /// Settings source with no values: null strings, false bools, DateTime.MinValue, and the
    /// caller's defaults where one is given.
    /// </summary>
    public class ConfigurationManagerEmpty : IConfigurationManager
    {
        public string GetStringSetting(string settingName)
        {
            return null;
        }

        public string GetStringSetting(string settingName, string defaultValue)
        {
            return defaultValue;
        }

        public bool GetBoolSetting(string settingName)
        {
            return false;
        }

        public DateTime GetDateTimeSetting(string configKey)
        {
            return DateTime.MinValue;
        }

        public void SetDateTimeSetting(string configKey, DateTime value)
        {
        }

        public int GetIntSetting(string configKey, int defaultValue)
        {
            return defaultValue;
        }

        public long GetLongSetting(string configKey, long defaultValue)
        {
            return defaultValue;
        }
    }
}
