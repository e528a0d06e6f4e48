/*
 * Typed wrapper around a Guid for a device id. It converts implicitly to Guid, but building one
 * from a Guid needs the constructor.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public readonly struct DeviceId : IEquatable<DeviceId>
    {
        private readonly Guid _id;

        public DeviceId(Guid id)
        {
            _id = id;
        }

        public static implicit operator Guid(DeviceId deviceId) => deviceId._id;

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        /// <summary>
        /// Equality and hashing use only the wrapped Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DeviceId id && id._id == _id;
        }

        public bool Equals(DeviceId other)
        {
            return other._id == _id;
        }
    }
}
