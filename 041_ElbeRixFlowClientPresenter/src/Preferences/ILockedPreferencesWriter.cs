/*
 * Sets the locked preference keys for a server id, matching ILockedPreferencesReader.GetLockedKeys
 * in shape.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface ILockedPreferencesWriter
    {
        void SetLockedPreferenceKeys(string serverId, IEnumerable<string> preferencesKeys);
    }
}
