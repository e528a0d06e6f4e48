/*
 * Optional-value struct. default(Maybe<T>) is None because _hasValue starts false, and the
 * constructor always produces Some, even when it is given a null value. Every operation is built
 * on Match or on the _hasValue flag.
 */
using System;


namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal readonly struct Maybe<T>
    {
        public Maybe(T value)
        {
            _hasValue = true;
            _value = value;
        }

        public TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone)
        {
            return _hasValue ? onSome(_value) : onNone();
        }

        public Maybe<TResult> Select<TResult>(Func<T, TResult> selector)
        {
            return Match(value => new Maybe<TResult>(selector(value)), () => default(Maybe<TResult>));
        }

        public void Do(Action<T> action)
        {
            if (_hasValue)
            {
                action(_value);
            }
        }

        /// <summary>
        /// Calls then only when this is None. A Some is returned as an equal Some.
        /// </summary>
        public Maybe<T> IfNone(Func<Maybe<T>> then)
        {
            return Match(value => new Maybe<T>(value), then);
        }

        public bool TryGetValue(out T value)
        {
            if (_hasValue)
            {
                value = _value;
                return true;
            }
            else
            {
                value = default;
                return false;
            }
        }

        /// <summary>
        /// The fallback is called lazily, only for None.
        /// </summary>
        public T Otherwise(Func<T> then)
        {
            return Match(value => value, then);
        }

        /// <summary>
        /// None stays None without calling binder; for Some, the binder's result is returned as is.
        /// </summary>
        public Maybe<TResult> Bind<TResult>(Func<T, Maybe<TResult>> binder)
        {
            return Match(binder, () => default);
        }

        public bool IsSome()
        {
            return Match(value => true, () => false);
        }

        private readonly bool _hasValue;
        private readonly T _value;
    }
}
