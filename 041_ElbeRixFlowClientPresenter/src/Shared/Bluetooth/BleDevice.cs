/*
 * Holds one scanned Bluetooth LE device: its name, id and signal strength (RSSI), fixed at
 * construction. Two devices are equal when their ids match.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public sealed class BleDevice : IEquatable<BleDevice>
    {
        public BleDevice(string name, DeviceId id, int rssi)
        {
            Name = name;
            Id = id;
            Rssi = rssi;
        }

        public string Name { get; }

        public DeviceId Id { get; }

        /// <summary>
        /// Compares by Id alone, so readings of one device with a new name or RSSI still count as
        /// equal; null gives false.
        /// </summary>
        public bool Equals(BleDevice other)
        {
            return other != null && Id.Equals(other.Id);
        }

        public int Rssi { get; }
    }
}
