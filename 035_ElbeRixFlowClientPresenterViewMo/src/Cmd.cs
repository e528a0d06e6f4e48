/*
 * Two ICommand implementations: one runs a parameterless action, and the other casts the command
 * parameter to T and passes it on. Each stores an enabled flag that CanExecute reports, and each
 * raises CanExecuteChanged whenever that flag is assigned.
 */
using System;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    internal class Cmd : ICommand
    {
        private readonly Action _execute;
        private bool _enabled;

        public Cmd(Action execute, bool enabled = true)
        {
            _execute = execute;
            _enabled = enabled;
        }

        public bool Enabled
        {
            get => _enabled;
            // The event is raised on every assignment, even when the value does not change, so
            // bound controls query CanExecute again.
            set { _enabled = value; CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The parameter is ignored, so availability depends only on Enabled.
        /// </summary>
        public bool CanExecute(object parameter)
            => Enabled;

        public void Execute(object parameter)
            => _execute();
    }

    internal class Cmd<T> : ICommand
    {
        private readonly Action<T> _execute;
        private bool _enabled;

        public Cmd(Action<T> execute, bool enabled = true)
        {
            _execute = execute;
            _enabled = enabled;
        }

        public bool Enabled
        {
            get => _enabled;
            set { _enabled = value; CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
            => Enabled;

        /// <summary>
        /// The cast throws an InvalidCastException if the parameter is not a T, and it also throws
        /// if the parameter is null and T is a value type.
        /// </summary>
        public void Execute(object parameter)
            => _execute((T)parameter);
    }
}
