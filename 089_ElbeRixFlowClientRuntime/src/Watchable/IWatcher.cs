namespace ElbeRix.Flow.Client.Runtime.Watchable
{
    /// <summary>
    /// Invoked when a watchable turns dirty
    /// </summary>
    public interface IWatcher
    {
        /// <summary>
        /// Called with the watchable that became dirty so the watcher can persist or refresh it.
        /// </summary>
        void BecameDirty(WatchableBase watchable);
    }
}
