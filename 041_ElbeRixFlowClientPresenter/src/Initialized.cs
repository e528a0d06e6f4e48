/*
 * Wraps an available item so callers can post actions to it. Each posted action is gated by the
 * isValid check. Without a runner, the check and the action run immediately on the caller's
 * thread. With a runner, both are handed to the runner together, so the check is evaluated when
 * the action actually runs.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using System;

  public static class Initialized
  {
    public static IIndirect<T> Of<T>(T item, Func<bool> isValid)
    {
      return new Initialized<T>(item, isValid);
    }

    /// <summary>
    /// Posts run on the UI thread through the runner.
    /// </summary>
    public static IIndirect<T> Of<T>(T item, Func<bool> isValid, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner runner)
    {
      return new Initialized<T>(item, isValid, runner);
    }
  }

  public class Initialized<T> : IIndirect<T>
  {
    public Initialized(T item, Func<bool> isValid)
    {
      this.Item = item;
      this.IsValid = isValid;
    }

    public Initialized(T item, Func<bool> isValid, ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner runner) : this(item, isValid)
    {
      this.Runner = runner;
    }

    private ElbeRix.Flow.Client.Presenter.Shared.IUIThreadRunner Runner { get; }

    private T Item { get; }

    private Func<bool> IsValid { get; }

    /// <summary>
    /// Always true, in contrast to Uninitialized, whose Post drops actions.
    /// </summary>
    public bool IsInitialized()
    {
      return true;
    }

    public void Post(Action<T> action)
    {
      if ( this.Runner != null )
      {
        // The validity check is inside the lambda, so if validity changes between posting and
        // running, the action is still suppressed.
        this.Runner.Run(() => { if ( this.IsValid.Invoke() ) action.Invoke(this.Item); });
        return;
      }
      if ( this.IsValid.Invoke() )
        action.Invoke(this.Item);
    }
  }
}
