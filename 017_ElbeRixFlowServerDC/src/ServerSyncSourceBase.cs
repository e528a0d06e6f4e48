/*
 * Holds the schedule shared by directory synchronisation sources: whether a scheduled run is on,
 * its hour and minute, and the last synchronisation as text. Derived classes call one of the two
 * constructors and can change the values only through the protected setters.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Xml.Linq;

namespace ElbeRix.Flow.Server.DC
{
	public abstract class ServerSyncSourceBase
	{
		#region Constructors

		public ServerSyncSourceBase(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
		{
			this.ScheduleSync = scheduleSync;
			this.SyncHour = syncHour;
			this.SyncMinute = syncMinute;
			this.LastSynchronization = lastSynchronization;
		}

		public ServerSyncSourceBase(XElement element)
		{
			// A missing attribute falls back to false, 0, 0 and an empty string. A present but
			// malformed one makes bool.Parse or int.Parse throw FormatException. SyncHour="3" with
			// no SyncMinute gives SyncHour 3 and SyncMinute 0. Hour and minute are not
			// range-checked.
			this.ScheduleSync = bool.Parse(element.Attribute("ScheduleSync")?.Value ?? bool.FalseString);
			this.SyncHour = int.Parse(element.Attribute("SyncHour")?.Value ?? "0");
			this.SyncMinute = int.Parse(element.Attribute("SyncMinute")?.Value ?? "0");
			this.LastSynchronization = element.Attribute("LastSynchronization")?.Value ?? string.Empty;
		}
		#endregion Constructors

		#region Public Properties

		public bool ScheduleSync { get; protected set; }

		public int SyncHour { get; protected set; }

		public int SyncMinute { get; protected set; }

		public string LastSynchronization { get; protected set; }

		#endregion Public Properties

	}
}
