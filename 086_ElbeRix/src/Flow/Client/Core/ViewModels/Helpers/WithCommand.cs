/*
 * Pairs an item with a command so both can be bound together; disposing disposes the command if it
 * is disposable and then drops the reference.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Helpers
{
  using System;
  using System.Windows.Input;

  public class WithCommand<T> : IDisposable
  {
    public WithCommand(T item, ICommand command)
    {
      this.Command = command;
      this.Item = item;
    }

    public T Item { get; private set; }

    public ICommand Command { get; private set; }

    public void Dispose()
    {
      this.Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        var dispose = this.Command as IDisposable;
        if (dispose != null)
        {
          dispose.Dispose();
        }

        this.Command = null;
      }
    }
  }
}
