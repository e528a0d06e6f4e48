/*
 * Optional value wrapper: an instance either holds a value or is empty. All access goes through
 * Match, which calls either the value function or the fallback.
 */
using System;

namespace ElbeRix.Droid.CalendarControl.Logic;

public class Maybe<T>
{
    private readonly T _value;
    private readonly bool _hasValue;

    /// <summary>
    /// Marks the instance as present even when value is null.
    /// </summary>
    public Maybe(T value)
    {
        _value = value;
        _hasValue = true;
    }

    public Maybe()
    {
        _hasValue = false;
    }

    public U Match<U>(Func<T, U> func, Func<U> fallback)
    {
        return _hasValue ? func(_value) : fallback();
    }

    public void IfSome(Action<T> action)
    {
        if (_hasValue)
            action(_value);
    }

    public Maybe<T> Where(Func<T, bool> predicate)
    {
        // Returns this same instance when the value is kept; the predicate is never called on an
        // empty Maybe.
        return _hasValue && predicate(_value) ? this : new Maybe<T>();
    }

    public Maybe<U> Select<U>(Func<T, U> selector)
    {
        return this.Match(v => new Maybe<U>(selector(v)), () => new Maybe<U>());
    }

    public bool IsSome()
    {
        return this.Match(_ => true, () => false);
    }

    public T Otherwise(T fallback)
    {
        return this.Match(v => v, () => fallback);
    }
}
