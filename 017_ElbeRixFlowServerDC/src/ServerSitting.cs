/*
 * Represents one device sitting within a session: the device id and token, operating system,
 * sitting key and a UTC timestamp. The Create methods go through the private constructor, which
 * rejects an empty device id or a null session. They then set the timestamp and, in the last
 * overload, the device token. DeepClone also clones the session, so the copy does not share its
 * ServerSession object with the original.
 */
using System;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerSitting
	{
		#region Public Static Methods
		public static ServerSitting Create(ServerSession session, string deviceId, SharedClientType os)
		{
			// Generates a new sitting key and stamps the current UTC time. DeviceToken stays null.
			return new ServerSitting(session, Guid.NewGuid(), deviceId, os)
			{
				TimestampUtc = DateTime.UtcNow
			};
		}

		public static ServerSitting Create(ServerSession session, string deviceId, SharedClientType os, Guid sittingKey)
		{
			return new ServerSitting(session, sittingKey, deviceId, os)
			{
				TimestampUtc = DateTime.UtcNow
			};
		}

		public static ServerSitting Create(ServerSession session, string deviceId, SharedClientType os, Guid sittingKey, DateTime time, string deviceToken)
		{
			// Used when the sitting key, time and token are already known, so the timestamp is
			// taken as given rather than read from the clock.
			return new ServerSitting(session, sittingKey, deviceId, os)
			{
				TimestampUtc = time,
				DeviceToken = deviceToken
			};
		}

		/// <summary>
		/// Empty constructor
		/// </summary>
		private ServerSitting()
		{
			
		}

		#endregion Public Static Methods

		#region Public Properties

		public ServerSitting DeepClone()
		{
			// Uses the private parameterless constructor, so the values are copied over without
			// repeating the device id and session checks.
			return new ServerSitting()
			{
				DeviceId = this.DeviceId,
				DeviceToken = this.DeviceToken,
				OperatingSystem = this.OperatingSystem,
				Session = this.Session.DeepClone(),
				SittingKey = this.SittingKey,				
				TimestampUtc = this.TimestampUtc
			};
		}

		#endregion

		#region Constructors

		private ServerSitting(ServerSession session, Guid sittingKey, string deviceId, SharedClientType os)
		{
			if (string.IsNullOrEmpty(deviceId)) throw new ArgumentException("Argument deviceId must not be null or empty.");

			this.Session = session ?? throw new ArgumentNullException("session");
			this.SittingKey = sittingKey;
			this.OperatingSystem = os;
			this.DeviceId = deviceId;
		}

		#endregion Constructors

		#region Public Properties
		public string DeviceToken { get; set; }
		public Guid SittingKey { get; private set; }
		public ServerSession Session { get; private set; }
		public string DeviceId { get; private set; }
		public SharedClientType OperatingSystem { get; private set; }
		public DateTime TimestampUtc { get; set; }
		#endregion Public Properties
	}
}
