using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// The case of <see cref="IMaybe{T}"/> that holds a value. Two instances are equal when their
    /// values are equal.
    /// </summary>
    public sealed class Some<T> : IMaybe<T>
    {
        private readonly T _value;

        public Some(T value)
        {
            _value = value;
        }

        public TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone)
        {
            return onSome(_value);
        }

        public override bool Equals(object obj)
        {
            return obj is Some<T> other && EqualityComparer<T>.Default.Equals(_value, other._value);
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : _value.GetHashCode();
        }
    }
}
