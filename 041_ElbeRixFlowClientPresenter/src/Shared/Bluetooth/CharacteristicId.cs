/*
 * Typed wrapper around a Guid that keeps characteristic ids apart from other Guid-based ids. It
 * converts implicitly back to Guid, but building one from a Guid needs the constructor.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public readonly struct CharacteristicId : IEquatable<CharacteristicId>
    {
        private readonly Guid _id;

        public CharacteristicId(Guid id)
        {
            _id = id;
        }

        public static implicit operator Guid(CharacteristicId charId) => charId._id;

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        /// <summary>
        /// Equality and hashing use only the wrapped Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CharacteristicId id && id._id == _id;
        }

        public bool Equals(CharacteristicId other)
        {
            return other._id == _id;
        }
    }
}
