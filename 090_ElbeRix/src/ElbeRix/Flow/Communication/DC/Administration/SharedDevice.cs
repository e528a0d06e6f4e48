/*
 * Describes one client device: type, status, name, last user, last login time and an identifier.
 * SharedFriendlyName attributes give captions for four properties; the six-argument constructor
 * assigns every property, while with the parameterless one LastLogin stays DateTime.MinValue and
 * the strings stay null.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDevice
    {
        public SharedDevice() { }

        public SharedDevice(SharedClientType type, string name, DateTime lastLogin, string lastUser, SharedDeviceStatus status, string deviceId)
        {
            Type = type;
            Name = name;
            LastLogin = lastLogin;
            LastUser = lastUser;
            Status = status;
            DeviceId = deviceId;
        }

        [SharedFriendlyName("Device Type")]
        public SharedClientType Type { get; set; }

        public SharedDeviceStatus Status { get; set; }

        public string Name { get; set; }

        [SharedFriendlyName("Last User")]
        public string LastUser { get; set; }

        [SharedFriendlyName("Last Login Time")]
        public DateTime LastLogin { get; set; }

        [SharedFriendlyName("Identifier")]
        public string DeviceId { get; set; }
    }
}
