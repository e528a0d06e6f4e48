/*
 * Holds the synchronization schedule shared by the directory source configurations: whether to
 * sync on a schedule, the hour and minute, and the last synchronization as text. The only
 * constructor takes all four values, so every derived class must pass them to it.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Base class for stored configuration
    /// </summary>
    public abstract class SharedSyncSourceBase
    {
        private bool _scheduleSync;
        private int _syncHour;
        private int _syncMinute;
        private string _lastSynchronization;

        public bool ScheduleSync { get { return _scheduleSync; } set { _scheduleSync = value; } }

        /// <summary>
        /// Any int is accepted; nothing limits the hour to 0–23 or the minute to 0–59.
        /// </summary>
        public int SyncHour { get { return _syncHour; } set { _syncHour = value; } }

        public int SyncMinute { get { return _syncMinute; } set { _syncMinute = value; } }

        /// <summary>
        /// Stored as text, so nothing here parses or checks its date format.
        /// </summary>
        public string LastSynchronization { get { return _lastSynchronization; } set { _lastSynchronization = value; } }
        
        public SharedSyncSourceBase(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
        {
            ScheduleSync = scheduleSync;
            SyncHour = syncHour;
            SyncMinute = syncMinute;
            LastSynchronization = lastSynchronization;
        }
    }
}
