namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Shared class for synchronization
    /// </summary>
    public class SharedAdSyncConfig
    {
        private string _group;
        private string _rolePath;
        private string _script;
        private SharedSyncSource _sharedSyncSource;

        /// <summary>
        /// Group to sync
        /// </summary>
        public string Group { get { return _group; } set { _group = value; } }

        /// <summary>
        /// RolePath to sync to
        /// </summary>
        public string RolePath { get { return _rolePath; } set { _rolePath = value; } }

        /// <summary>
        /// Captured Sync script
        /// </summary>
        public string Script { get { return _script; } set { _script = value; } }

        /// <summary>
        /// Identifies which configured source the group is synced from.
        /// </summary>
        public SharedSyncSource SharedSyncSource { get { return _sharedSyncSource; } set { _sharedSyncSource = value; } }
     }
}
