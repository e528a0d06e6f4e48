using System;
using System.Collections.Generic;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// Generic Extension methods
    /// </summary>
    public static class ExtensionMethods
	{
		#region Public Methods

		/// <summary>
		/// Gets the value of a setting
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="settings"></param>
		/// <param name="settingName"></param>
		/// <param name="defaultValue"></param>
		/// <param name="convertFunc"></param>
		/// <returns></returns>
		public static T GetEditSettingValue<T>(this Dictionary<string, string> settings, string settingName, T defaultValue, Func<string, T> convertFunc)
		{
			// Any exception, including a null dictionary, a null settingName or a failing
			// convertFunc, yields defaultValue. A present key with an unparsable value also falls
			// back silently.
			try
			{
				if (!settings.ContainsKey(settingName))
				{
					return defaultValue;
				}

				return convertFunc(settings[settingName]);
			}
			catch
			{
				return defaultValue;
			}
		}
		#endregion Public Methods
	}
}
