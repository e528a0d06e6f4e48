/*
 * Builds a log record from a delegate before the command runs.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Logging
{
    public static class CommandLoggerExtension
    {
        /// <summary>
        /// Method.ToString() gives the method's signature text; Target.ToString() describes the
        /// object the delegate is bound to. All six overloads work the same way and stamp the
        /// record with the current time.
        /// </summary>
        public static CommandLogData ToLogData(this Action action) => new CommandLogData(action.Method.ToString(), action.Target.ToString());
        public static CommandLogData ToLogData<TArg>(this Action<TArg> action) => new CommandLogData(action.Method.ToString(), action.Target.ToString());
        public static CommandLogData ToLogData<TArg, TArg2>(this Action<TArg, TArg2> action) => new CommandLogData(action.Method.ToString(), action.Target.ToString());

        /// <summary>
        /// The Task-returning overloads read only the delegate; they do not start or await the
        /// task.
        /// </summary>
        public static CommandLogData ToLogData(this Func<Task> task) => new CommandLogData(task.Method.ToString(), task.Target.ToString());
        public static CommandLogData ToLogData<TArg>(this Func<TArg, Task> task) => new CommandLogData(task.Method.ToString(), task.Target.ToString());
        public static CommandLogData ToLogData<TArg, TArg2>(this Func<TArg, TArg2, Task> task) => new CommandLogData(task.Method.ToString(), task.Target.ToString());
    }
}
