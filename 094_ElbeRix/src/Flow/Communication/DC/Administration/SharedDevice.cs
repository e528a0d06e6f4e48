/*
 * Describes a client device by type, name, status, identifier and its last login time and user;
 * the FriendlyName attributes attach label text to four of the six properties, leaving Status and
 * Name without one.
 */
using System;
using ElbeRix.Framework;


namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDevice
    {
        /// <summary>
        /// Leaves LastLogin at DateTime.MinValue and the strings null until they are set.
        /// </summary>
        public SharedDevice(){}

        public SharedDevice(SharedClientType type, string name, DateTime lastLogin, string lastUser, SharedDeviceStatus status,
                        string deviceId)
        {
            Type = type;
            Name = name;
            LastLogin = lastLogin;
            LastUser = lastUser;
            Status = status;
            DeviceId = deviceId;
        }

        [FriendlyName("Device Type")]
        public SharedClientType Type { get; set; }

        public SharedDeviceStatus Status { get; set; }

        public string Name { get; set; }

        [FriendlyName("Last User")]
        public string LastUser { get; set; }

        [FriendlyName("Last Login Time")]
        public DateTime LastLogin { get; set; }

        [FriendlyName("Identifier")]
        public string DeviceId { get; set; }
    }
}
