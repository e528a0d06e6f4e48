/*
 * Typed wrapper around a Guid for a service id. It converts implicitly to Guid, but building one
 * from a Guid needs the constructor.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public readonly struct ServiceId : IEquatable<ServiceId>
    {
        private readonly Guid _id;

        public ServiceId(Guid id)
        {
            _id = id;
        }

        public static implicit operator Guid(ServiceId serviceId) => serviceId._id;

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        /// <summary>
        /// Equality and hashing use only the wrapped Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ServiceId id && id._id == _id;
        }

        public bool Equals(ServiceId other)
        {
            return other._id == _id;
        }
    }
}
