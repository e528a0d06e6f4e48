/*
 * Reads typed settings by name; only date-time settings can also be written, and only the integer
 * read takes a default value.
 */
using System;

namespace ElbeRix.Framework.Configuration
{
	public interface IConfigurationManager
	{
		string GetStringSetting(string settingName);
		bool GetBoolSetting(string settingName);
		DateTime GetDateTimeSetting(string configKey);
		void SetDateTimeSetting(string configKey, DateTime value);
		int GetIntSetting(string configKey, int defaultValue);
	}
}
