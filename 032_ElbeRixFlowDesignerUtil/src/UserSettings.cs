/*
 * Stores per-user settings through ApplicationSettingsBase behind one shared instance. Every
 * getter returns a fallback when the stored value is null. Every setter writes the value and saves
 * the whole store at once. Failures in either are rethrown with the setting name.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Util.Helpers;

namespace ElbeRix.Flow.Designer.Util
{
	public sealed class UserSettings : System.Configuration.ApplicationSettingsBase
	{
		private UserSettings()
		{
		}

		/// <summary>
		/// The constructor is private, so this is the only instance and all callers share its
		/// cached values.
		/// </summary>
		public static UserSettings Instance { get; } = new UserSettings();

		[global::System.Configuration.UserScopedSetting]
		public List<string> FileOpenHistory
		{
			// When the setting is unset, each read returns a fresh list that is not stored, so
			// changes to it persist only if the list is assigned back.
			get { return GetValueOrDefault("FileOpenHistory", new List<string>()); }
			set { SetValuetAndSave("FileOpenHistory", value); }
		}

		[global::System.Configuration.UserScopedSetting]
		public SerializableStringDictionary MonitoringAppColumnIndexes
		{
			get { return GetValueOrDefault("MonitoringAppColumnIndexes", new SerializableStringDictionary()); }
			set { SetValuetAndSave("MonitoringAppColumnIndexes", value); }
		}

		[global::System.Configuration.UserScopedSetting]
		public string PreviousWebClientUrl
		{
			get { return GetValueOrDefault("PreviousWebClientUrl", ""); }
			set { SetValuetAndSave("PreviousWebClientUrl", value); }
		}

		[global::System.Configuration.UserScopedSetting]
		public string PrimaryLanguageCode
		{
			get { return GetValueOrDefault("PrimaryLanguageCode", "en"); }
			set { SetValuetAndSave("PrimaryLanguageCode", value); }
		}

		[global::System.Configuration.UserScopedSetting]
		public string LastUsedServer
		{
			get { return GetValueOrDefault("LastUsedServer", "en"); }
			set { SetValuetAndSave("LastUsedServer", value); }
		}

		[global::System.Configuration.UserScopedSetting]
		public string LastUsedLogin
		{
			get { return GetValueOrDefault("LastUsedLogin", "en"); }
			set { SetValuetAndSave("LastUsedLogin", value); }
		}

		private T GetValueOrDefault<T>(string propertyName, T defaultValue)
		{
			try
			{
				// A stored value of the wrong type fails the cast, and the error is rethrown
				// naming the setting.
				return this[propertyName] != null
					? (T)this[propertyName]
					: defaultValue;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to get value for '" + propertyName + "' user setting.", ex);
			}
		}

		private void SetValuetAndSave<T>(string propertyName, T value)
		{
			try
			{
				// If Save throws, the new value is already set in memory but not persisted.
				this[propertyName] = value;
				this.Save();
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to set value for '" + propertyName + "' user setting.", ex);
			}
		}
	}
}
