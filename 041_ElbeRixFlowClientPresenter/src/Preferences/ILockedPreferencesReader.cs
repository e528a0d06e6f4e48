/*
 * Returns the preference keys locked for a given server id.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface ILockedPreferencesReader
    {
        IEnumerable<string> GetLockedKeys(string serverId);
    }
}
