/*
 * Holds the schedule shared by sync source configurations: whether sync is scheduled, the hour and
 * minute, and the last synchronization as a string. The constructor copies values without range
 * checks, so an hour of 25 is stored as given.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedSyncSourceBase
    {
        public bool ScheduleSync { get; set; }
        public int SyncHour { get; set; }
        public int SyncMinute { get; set; }
        public string LastSynchronization { get; set; }

        public SharedSyncSourceBase(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
        {
            this.ScheduleSync = scheduleSync;
            this.SyncHour = syncHour;
            this.SyncMinute = syncMinute;
            this.LastSynchronization = lastSynchronization;
        }
    }
}
