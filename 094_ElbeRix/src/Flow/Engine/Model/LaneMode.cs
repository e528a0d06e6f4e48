using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>
    /// Says where a lane may run, depending on connectivity.
    /// </summary>
    public enum LaneMode
    {
		/// <summary>
		/// Diese Option wird auf dem Flow-Server ausgeführt.
		/// </summary>
        Machine,

		/// <summary>
		/// OnlineOnly and OfflineOnly each tie the lane to one connectivity state.
		/// </summary>
		OnlineOnly,

		OfflineOnly,

		/// <summary>
		/// Öffnet sich mit oder ohne Internetzugriff. Flow schaltet zwischen den Lanes je nach aktueller Verbindungslage hin und her.
		/// </summary>
		OnlineAndOffline
    }
}
