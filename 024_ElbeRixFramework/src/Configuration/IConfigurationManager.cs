/*
 * Contract for looking up settings by key. Only the int, long and one string overload take a
 * caller default, and DateTime is the only type that can also be written back.
 */
using System;

namespace ElbeRix.Framework.Configuration
{
    public interface IConfigurationManager
    {
        string GetStringSetting(string settingName);
        string GetStringSetting(string settingName, string defaultValue);

        bool GetBoolSetting(string settingName);

        DateTime GetDateTimeSetting(string configKey);
        void SetDateTimeSetting(string configKey, DateTime value);

        int GetIntSetting(string configKey, int defaultValue);
        long GetLongSetting(string configKey, long defaultValue); 
    }
}
