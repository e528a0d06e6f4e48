/*
 * Lane modes: a machine lane, or a lane usable online, offline, or both.
 */
namespace ElbeRix.Flow.Engine.Model
{
    public enum LaneMode
    {
        Machine = 0,
        OnlineOnly = 1,
        OfflineOnly = 2,
        OnlineAndOffline = 3
    }
}
