/*
 * A decorator that leaves every command as it is, returning the same instance from each overload,
 * for places that require a decorator but need no wrapping.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class IdentityCommandDecorator : ICommandDecorator
    {
        public IUICommand Decorate(IUICommand command)
        {
            return command;
        }

        public IUICommand<T> Decorate<T>(IUICommand<T> command)
        {
            return command;
        }

        public IUICommand<T, U> Decorate<T, U>(IUICommand<T, U> command)
        {
            return command;
        }
    }
}
