/*
 * Holds an optional value by choosing, at construction, a None<T> or Some<T> instance to delegate
 * to; Match, Equals and GetHashCode all forward to it.
 */
using System;

namespace ElbeRix.Framework.Util
{
  public sealed class Maybe<T> : IMaybe<T>
  {
    #region Constructors and Destructor

    public Maybe()
    {
      _actual = new None<T>();
    }

    public Maybe(T value)
    {
      // Null is rejected, so absence comes only from the parameterless constructor.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      _actual = new Some<T>(value);
    }

    #endregion

    #region Operators

    /// <summary>
    /// A null value converted implicitly also throws, through that constructor.
    /// </summary>
    public static implicit operator Maybe<T>(T value)
    {
      return new Maybe<T>(value);
    }

    #endregion

    #region IMaybe<T> Members

    public TResult Match<TResult>(Func<T, TResult> onSome, Func<TResult> onNone)
    {
      return _actual.Match(onSome, onNone);
    }

    #endregion

    #region Public methods and operators

    public override bool Equals(object obj)
    {
      // A null or non-Maybe<T> argument yields false.
      var maybe = obj as Maybe<T>;
      if (maybe == null)
      {
        return false;
      }
      return _actual.Equals(maybe._actual);
    }

    public override int GetHashCode()
    {
      return _actual.GetHashCode();
    }

    #endregion

    #region Fields

    private readonly IMaybe<T> _actual;

    #endregion
  }
}
