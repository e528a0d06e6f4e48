namespace ElbeRix.Flow.Client.Presenter
{
  using System;

  public static class Initialized
  {
    public static IIndirect<T> Of<T>(T item, Func<bool> isValid)
    {
      return new Initialized<T>(item, isValid);
    }
  }

  public class Initialized<T> : IIndirect<T>
  {
    public Initialized(T item, Func<bool> isValid)
    {
      this.Item = item;
      this.IsValid = isValid;
    }

    private T Item { get; }

    private Func<bool> IsValid { get; }

    /// <summary>
    /// Stays true even after unenrolment, because validity is checked only in Post.
    /// </summary>
    public bool IsInitialized()
    {
      return true;
    }

    public void Post(Action<T> action)
    {
      // Posts made after the state turns invalid are dropped silently.
      if ( this.IsValid.Invoke() )
        action.Invoke(this.Item);
    }
  }
}
