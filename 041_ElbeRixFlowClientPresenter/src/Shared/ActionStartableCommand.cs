/*
 * Wraps plain delegates with zero, one or two arguments as startable commands that run
 * synchronously. Each one logs the delegate through the shared CommandLogger before invoking it,
 * and it can be chained with a follow-up action. Run and Start do the same work; Run only adds an
 * already completed task so callers that expect a Task can await it.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Logging;


namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class ActionStartableCommand
        : IStartableCommand
    {
        public ActionStartableCommand(Action action)
        {
            Action = action;
        }

        public Action Action { get; }

        /// <summary>
        /// All the work finishes before this returns, so the returned task is already complete, and
        /// an exception from the action is thrown here rather than stored in a task.
        /// </summary>
        public Task Run()
        {
            Start();

            return Task.FromResult(0);
        }

        public void Start()
        {
            CommandLogger.Instance.Log(Action.ToLogData());
            Action.Invoke();
        }

        /// <summary>
        /// The new command's own Start logs the wrapping lambda, then the lambda calls this Start,
        /// which logs the original action again, so one run makes two log entries. The follow-up
        /// runs only if the original action returns without throwing.
        /// </summary>
        public IStartableCommand WithCompletionAction(Action action)
        {
            return new ActionStartableCommand(
                () =>
                {
                    Start();
                    action.Invoke();
                }
            );
        }
    }

    public class ActionStartableCommand<T>
        : IStartableCommand<T>
    {
        public ActionStartableCommand(Action<T> action)
        {
            Action = action;
        }

        public Action<T> Action { get; }

        public Task Run(T arg)
        {
            Start(arg);

            return Task.FromResult(0);
        }

        public void Start(T arg)
        {
            CommandLogger.Instance.Log(Action.ToLogData());
            Action.Invoke(arg);
        }

        public IStartableCommand<T> WithCompletionAction(Action<T> action)
        {
            return new ActionStartableCommand<T>(
                x =>
                {
                    Start(x);
                    action.Invoke(x);
                }
            );
        }
    }

    public class ActionStartableCommand<T1, T2>
        : IStartableCommand<T1, T2>
    {
        public ActionStartableCommand(Action<T1, T2> action)
        {
            Action = action;
        }

        public Action<T1, T2> Action { get; }

        public Task Run(T1 arg1, T2 arg2)
        {
            Start(arg1, arg2);

            return Task.FromResult(0);
        }

        public void Start(T1 arg1, T2 arg2)
        {
            CommandLogger.Instance.Log(Action.ToLogData());
            Action.Invoke(arg1, arg2);
        }

        public IStartableCommand<T1, T2> WithCompletionAction(Action<T1, T2> action)
        {
            return new ActionStartableCommand<T1, T2>(
                (x, y) =>
                {
                    Start(x, y);
                    action.Invoke(x, y);
                }
            );
        }
    }
}
