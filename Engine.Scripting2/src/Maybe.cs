using ElbeRix.Framework.Util;

namespace Engine.Scripting2;

/// <summary>
/// An optional value. The default instance is empty, and a null value converts to an empty one.
/// </summary>
public readonly struct Maybe<T> : IMaybe<T>
{
    private readonly T _value;

    public Maybe(T value)
    {
        _value = value;
        IsSome = value is not null;
    }

    public bool IsSome { get; }

    public bool TryGetValue(out T value)
    {
        value = _value;
        return IsSome;
    }

    public T Otherwise(T other) => IsSome ? _value : other;

    public Maybe<TResult> Select<TResult>(Func<T, TResult> selector) => IsSome ? new Maybe<TResult>(selector(_value)) : default;

    public TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone) => IsSome ? onSome(_value) : onNone();

    public static implicit operator Maybe<T>(T value) => new(value);

    public static implicit operator Maybe<T>(MaybeNone none) => default;
}

/// <summary>
/// The empty value of any <see cref="Maybe{T}"/>, written <c>Maybe.None</c>.
/// </summary>
public readonly struct MaybeNone;

public static class Maybe
{
    public static MaybeNone None => default;
}
