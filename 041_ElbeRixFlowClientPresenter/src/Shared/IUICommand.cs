/*
 * UI commands of zero, one or two arguments that become startable commands of the same arity
 * through InLoadMask, given an ILoadMask.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IUICommand : ICommand
    {
        IStartableCommand InLoadMask(ILoadMask loadMask);
    }
    public interface IUICommand<TArg> : ICommand<TArg>
    {
        IStartableCommand<TArg> InLoadMask(ILoadMask loadMask);
    }
    public interface IUICommand<TArg, TArg2> : ICommand<TArg, TArg2>
    {
        IStartableCommand<TArg, TArg2> InLoadMask(ILoadMask loadMask);
    }
}
