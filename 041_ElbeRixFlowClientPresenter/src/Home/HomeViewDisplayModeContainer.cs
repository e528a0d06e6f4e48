/*
 * Stores one home view display mode in the preferences store under a fixed key, writing the enum
 * name on set and parsing it back on get.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;
using System;



namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class HomeViewDisplayModeContainer : IHomeViewDisplayModeState
    {
		private readonly IPreferencesStore _store;
		private readonly string _key;
		private readonly HomeViewDisplayMode _defaultDisplayMode;

		public HomeViewDisplayModeContainer(IPreferencesStore store, string key, HomeViewDisplayMode defaultDisplayMode)
		{
			_store = store;
			_key = key;
			_defaultDisplayMode = defaultDisplayMode;
		}

		/// <summary>
		/// A missing value or one that Enum.TryParse rejects gives the default; the parse here is
		/// case-sensitive and also accepts numeric text.
		/// </summary>
		public HomeViewDisplayMode GetDisplayMode() => _store.GetString(_key).Select(TryParse).Flatten().Otherwise(_defaultDisplayMode);

		public void SetDisplayMode(HomeViewDisplayMode mode) => _store.PutString(_key, mode.ToString());

		private IMaybe<HomeViewDisplayMode> TryParse(string value)
		{
			if (!Enum.TryParse(value, out HomeViewDisplayMode mode))
			{
				return Actually.No<HomeViewDisplayMode>();
			}
			return Actually.Yes(mode);
		}
	}
}
