/*
 * Wraps task-returning delegates with zero, one or two arguments as commands that log the delegate
 * through CommandLogger and then invoke it.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Logging;


namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class Command
        : ICommand
    {
        private readonly Func<Task> _taskFunc;

        public Command(Func<Task> taskFunc)
        {
            _taskFunc = taskFunc;
        }

        /// <summary>
        /// Logging happens before the delegate is invoked, and the delegate's task is handed back
        /// as is, so the caller decides whether and when to await it.
        /// </summary>
        public Task Run()
        {
            CommandLogger.Instance.Log(_taskFunc.ToLogData());
            return _taskFunc.Invoke();
        }
    }

    public class Command<TArg>
        : ICommand<TArg>
    {
        private readonly Func<TArg, Task> _taskFunc;

        public Command(Func<TArg, Task> taskFunc)
        {
            _taskFunc = taskFunc;
        }

        public Task Run(TArg arg)
        {
            CommandLogger.Instance.Log(_taskFunc.ToLogData<TArg>());
            return _taskFunc.Invoke(arg);
        }
    }

    public class Command<TArg1, TArg2>
        : ICommand<TArg1, TArg2>
    {
        private readonly Func<TArg1, TArg2, Task> _taskFunc;

        public Command(Func<TArg1, TArg2, Task> taskFunc)
        {
            _taskFunc = taskFunc;
        }

        public Task Run(TArg1 arg1, TArg2 arg2)
        {
            CommandLogger.Instance.Log(_taskFunc.ToLogData<TArg1, TArg2>());
            return _taskFunc.Invoke(arg1, arg2);
        }
    }
}
