/*
 * Stores and reads strings and booleans in the application's default shared preferences. Each call
 * looks up the preferences through the application context given to the constructor. Any Java
 * throwable is rethrown wrapped in SharedPreferencesException.
 */
using Android.Content;
using Android.Preferences;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
	public class SharedPreferencesService : ISharedPreferencesService
	{
		private Context applicationContext;

		public SharedPreferencesService(Context applicationContext)
		{
			this.applicationContext = applicationContext;
		}

		public void PutSharedString(string key, string value)
		{
			try
			{
				ISharedPreferences sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(applicationContext);
				ISharedPreferencesEditor prefEditor = sharedPrefs.Edit();
				prefEditor.PutString(key, value);
				// Apply updates the in-memory preferences at once and writes to disk in the
				// background, so a following Get sees the value.
				prefEditor.Apply();
			}
			catch (Java.Lang.Throwable throwable)
			{
				throw new SharedPreferencesException(throwable.Message, throwable);
			}
		}

		public string GetSharedString(string key)
		{
			try
			{
				ISharedPreferences sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(applicationContext);
				// A missing key returns an empty string, not null.
				return sharedPrefs.GetString(key, string.Empty);
			}
			catch (Java.Lang.Throwable throwable)
			{
				throw new SharedPreferencesException(throwable.Message, throwable);
			}
		}

		public void PutSharedBool(string key, bool vale)
		{
			try
			{
				ISharedPreferences sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(applicationContext);
				ISharedPreferencesEditor prefEditor = sharedPrefs.Edit();
				prefEditor.PutBoolean(key, vale);
				prefEditor.Apply();
			}
			catch (Java.Lang.Throwable throwable)
			{
				throw new SharedPreferencesException(throwable.Message, throwable);
			}
		}

		public bool GetSharedBool(string key, bool defaultValue)
		{
			try
			{
				ISharedPreferences sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(applicationContext);
				// defaultValue is returned when the key is absent.
				return sharedPrefs.GetBoolean(key, defaultValue);
			}
			catch (Java.Lang.Throwable throwable)
			{
				throw new SharedPreferencesException(throwable.Message, throwable);
			}
		}
	}

	/// <summary>
	/// Derives from Java.Lang.Exception, so the original throwable stays attached as the cause.
	/// </summary>
	public class SharedPreferencesException : Java.Lang.Exception
	{

		public SharedPreferencesException(string detailMessage, Java.Lang.Throwable throwable) : base(detailMessage, throwable)
		{

		}
	}
}
