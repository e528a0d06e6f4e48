namespace ElbeRix.Flow.Client.Core.ViewModels.Helpers
{
  using System;
  using System.Windows.Input;

  /// <summary>
  /// A command that runs another command with a fixed parameter (a step's own view model), so each
  /// row can bind a parameterless command.
  /// </summary>
  public class WrappingCommand : ICommand
  {
    private readonly ICommand command;
    private readonly object parameter;

    public WrappingCommand(ICommand command, object parameter)
    {
      this.command = command;
      this.parameter = parameter;
    }

    public event EventHandler CanExecuteChanged
    {
      add { this.command.CanExecuteChanged += value; }
      remove { this.command.CanExecuteChanged -= value; }
    }

    public bool CanExecute(object ignored) => this.command.CanExecute(this.parameter);

    public void Execute(object ignored) => this.command.Execute(this.parameter);
  }
}
