/*
 * Commands of zero, one or two arguments that can be started without awaiting and given a
 * completion action taking the same arguments.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IStartableCommand : ICommand
    {
        void Start();
        IStartableCommand WithCompletionAction(Action action);
    }
    /// <summary>
    /// TArg cannot be marked in here, because Action&lt;TArg&gt; as a parameter of
    /// WithCompletionAction requires it to be output-safe.
    /// </summary>
    public interface IStartableCommand<TArg> : ICommand<TArg>
    {
        void Start(TArg arg);
        IStartableCommand<TArg> WithCompletionAction(Action<TArg> action);
    }
    public interface IStartableCommand<TArg, TArg2> : ICommand<TArg, TArg2>
    {
        void Start(TArg arg1, TArg2 arg2);
        IStartableCommand<TArg, TArg2> WithCompletionAction(Action<TArg, TArg2> action);
    }
}
