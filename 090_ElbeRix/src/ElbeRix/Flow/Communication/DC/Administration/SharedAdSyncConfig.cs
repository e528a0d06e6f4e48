/*
 * Describes one group synchronization: the group, its role path, a script, whether disabled users
 * are excluded, and the search option and source.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdSyncConfig
    {
        public string Group { get; set; }

        public string RolePath { get; set; }

        public string Script { get; set; }

        public bool ExcludeDisabledUsers { get; set; }

        public SharedAdSyncOptions AdSyncOptions { get; set; }

        public SharedSyncSource SharedSyncSource { get; set; }
    }
}
