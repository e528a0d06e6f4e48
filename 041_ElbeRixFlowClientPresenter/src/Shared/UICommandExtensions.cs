/*
 * Wraps a command of zero, one or two arguments in a new UICommand that runs an extra action after
 * or before it; the original command is left unchanged.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class UICommandExtensions
    {
        /// <summary>
        /// The action runs after the command even on a fault, since ContinueWith ignores the task's
        /// status. The returned task completes with the command's outcome, including its error.
        /// </summary>
        public static IUICommand Append(this IUICommand command, Action action)
        {
            // ContinueWith yields a Task<Task>; Unwrap turns it back into the command's own task,
            // which completes after the action has run.
            return new UICommand(() => command.Run().ContinueWith(t => { action(); return t; }).Unwrap());
        }

        public static IUICommand<T> Append<T>(this IUICommand<T> command, Action action)
        {
            return new UICommand<T>(x => command.Run(x).ContinueWith(t => { action(); return t; }).Unwrap());
        }

        public static IUICommand<T, U> Append<T, U>(this IUICommand<T, U> command, Action action)
        {
            // The arguments go to the command only; the action takes none.
            return new UICommand<T, U>((x, y) => command.Run(x, y).ContinueWith(t => { action(); return t; }).Unwrap());
        }

        public static IUICommand Prepend(this IUICommand command, Action action)
        {
            return new UICommand(() =>
            {
                // The action runs synchronously when the wrapper runs, before the command starts;
                // if it throws, the command is not run.
                action();
                return command.Run();
            });
        }

        public static IUICommand<T> Prepend<T>(this IUICommand<T> command, Action action)
        {
            return new UICommand<T>(x =>
            {
                action();
                return command.Run(x);
            });
        }

        public static IUICommand<T, U> Prepend<T, U>(this IUICommand<T, U> command, Action action)
        {
            return new UICommand<T, U>((x, y) =>
            {
                action();
                return command.Run(x, y);
            });
        }
    }
}
