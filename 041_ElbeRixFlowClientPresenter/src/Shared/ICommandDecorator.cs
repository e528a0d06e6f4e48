/*
 * Decorates UI commands of zero, one or two arguments, each overload returning the same command
 * shape it receives.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ICommandDecorator
    {
        IUICommand Decorate(IUICommand command);
        IUICommand<T> Decorate<T>(IUICommand<T> command);
        IUICommand<T1, T2> Decorate<T1, T2>(IUICommand<T1, T2> command);
    }
}
