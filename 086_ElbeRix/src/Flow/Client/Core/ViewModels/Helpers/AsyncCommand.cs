/*
 * Commands that run an asynchronous delegate and report themselves not executable while it runs,
 * so a bound control cannot start a second run before the first finishes. Each run raises
 * CanExecuteChanged once at the start and again at the end. The generic form passes the command
 * parameter to both delegates as T.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Helpers
{
  using System;
  using System.Threading.Tasks;
  using Cirrious.MvvmCross.ViewModels;

  public class AsyncCommand : IMvxCommand
  {
    private readonly Func<Task> execute;
    private readonly Func<bool> canExecute;
    private bool isExecuting;

    public AsyncCommand(Func<Task> execute)
      : this(execute, () => true)
    {
    }

    public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
    {
      this.execute = execute;
      this.canExecute = canExecute;
    }

    /// <summary>
    /// Returns false while a run is in progress, whatever the supplied predicate says.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      return !this.isExecuting && this.canExecute();
    }

    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Control returns to the caller at the first await; the finally block clears the busy flag
    /// even when the task faults.
    /// </summary>
    public async void Execute(object parameter)
    {
      this.isExecuting = true;
      this.RaiseCanExecuteChanged();

      try
      {
        await this.execute();
      }
      finally
      {
        this.isExecuting = false;
        this.RaiseCanExecuteChanged();
      }
    }

    public void RaiseCanExecuteChanged()
    {
      if (this.CanExecuteChanged != null)
      {
        this.CanExecuteChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Parameterless overloads forward null, for callers that invoke the command directly rather
    /// than through a binding.
    /// </summary>
    public void Execute()
    {
      this.Execute(null);
    }

    public bool CanExecute()
    {
      return this.CanExecute(null);
    }
  }

  public class AsyncCommand<T> : IMvxCommand where T : class
  {
    private readonly Func<T, Task> execute;
    private readonly Func<T, bool> canExecute;
    private bool isExecuting;

    public AsyncCommand(Func<T, Task> execute)
        : this(execute, (x) => true)
    {
    }

    public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute)
    {
      this.execute = execute;
      this.canExecute = canExecute;
    }

    public bool CanExecute(object parameter)
    {
      // A parameter that is not a T reaches the predicate as null.
      return !this.isExecuting && this.canExecute(parameter as T);
    }

    public event EventHandler CanExecuteChanged;

    public async void Execute(object parameter)
    {
      this.isExecuting = true;
      this.RaiseCanExecuteChanged();

      try
      {
        // As in CanExecute, a parameter of another type arrives as null.
        await this.execute(parameter as T);
      }
      finally
      {
        this.isExecuting = false;
        this.RaiseCanExecuteChanged();
      }
    }

    public void RaiseCanExecuteChanged()
    {
      if (this.CanExecuteChanged != null)
      {
        this.CanExecuteChanged(this, new EventArgs());
      }
    }

    public void Execute()
    {
      this.Execute(null);
    }

    public bool CanExecute()
    {
      return this.CanExecute(null);
    }
  }
}
