/*
 * Maps a ServerSitting to and from one DBSitting row. The operating system is stored as an enum
 * name string, and the session is joined back in by the caller.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Session
{
    [Table( "DBSitting" )]
    public class SittingRecord
    {
        [PrimaryKey]
        public Guid SittingKey { get; set; }

        [Indexed]
        public Guid SessionKey { get; set; }

        public string DeviceId { get; set; }

        public string OperatingSystem { get; set; }

        [Indexed]
        public string DeviceToken { get; set; }

        /// <summary>
        /// Nullable, so rows without a timestamp can be read.
        /// </summary>
        public DateTime? TimestampUtc { get; set; }

        /// <summary>
        /// All fields come from the record argument except the timestamp, which comes from this
        /// instance, so callers pass the same record twice. A null timestamp becomes the current
        /// UTC time at read. An OperatingSystem string that is not a SharedClientType name makes
        /// Enum.Parse throw.
        /// </summary>
        public ServerSitting ToDomain( ServerSession session, SittingRecord record )
        {
            return ServerSitting.Create(
                session,
                record.DeviceId,
                ( SharedClientType )Enum.Parse( typeof( SharedClientType ), record.OperatingSystem ),
                record.SittingKey,
                TimestampUtc ?? DateTime.UtcNow,
                record.DeviceToken );
        }

        public static SittingRecord FromDomain( ServerSitting sitting )
        {
            // Only the session key is kept from the session; the full session is rebuilt on read.
            return new SittingRecord
            {
                SessionKey = sitting.Session.SessionKey,
                DeviceId = sitting.DeviceId,
                SittingKey = sitting.SittingKey,
                OperatingSystem = sitting.OperatingSystem.ToString(),
                TimestampUtc = sitting.TimestampUtc,
                DeviceToken = sitting.DeviceToken
            };
        }
    }
}
