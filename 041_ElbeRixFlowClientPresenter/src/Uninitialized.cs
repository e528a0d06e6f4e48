/*
 * Placeholder for an item that is not yet available. It reports itself uninitialized and discards
 * every posted action without running or queuing it.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using System;

  public static class Uninitialized
  {
    public static IIndirect<T> Of<T>()
    {
      return new Uninitialized<T>();
    }
  }

  public class Uninitialized<T> : IIndirect<T>
  {
    public bool IsInitialized()
    {
      return false;
    }

    public void Post(Action<T> action)
    {
      // do not execute the action
    }
  }
}
