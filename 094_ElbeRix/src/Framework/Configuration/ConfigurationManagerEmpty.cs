/*
 * IConfigurationManager that stores nothing: each getter returns a fixed fallback (null, false,
 * DateTime.MinValue or the caller's default), and SetDateTimeSetting discards its value, so a
 * later read still gives MinValue.
 */
using System;

namespace ElbeRix.Framework.Configuration
{
    public class ConfigurationManagerEmpty : IConfigurationManager
    {
        public string GetStringSetting(string settingName)
        {
            return null;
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
    }
}
