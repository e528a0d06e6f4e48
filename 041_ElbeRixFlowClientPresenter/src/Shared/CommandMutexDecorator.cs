/*
 * Acts as a mutex over UI commands by implementing the busy source itself. Each decorated command
 * gets BecomeBusy through Prepend and BecomeNotBusy through Append, and the result is routed
 * through a BusyableCommandDecorator that queries this same instance. While the flag is set, runs
 * of any command decorated by this instance return a completed task without executing, so commands
 * that share one instance exclude each other.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class CommandMutexDecorator
        : IBusySource
            , ICommandDecorator
    {
        private bool _busy;
        private readonly BusyableCommandDecorator _decorator;

        public CommandMutexDecorator()
        {
            _decorator = new BusyableCommandDecorator(this);
        }

        public IUICommand Decorate(IUICommand command)
        {
            return _decorator.Decorate(
                command
                    .Prepend(BecomeBusy)
                    .Append(BecomeNotBusy)
            );
        }

        public IUICommand<T> Decorate<T>(IUICommand<T> command)
        {
            return _decorator.Decorate(
                command
                    .Prepend(BecomeBusy)
                    .Append(BecomeNotBusy)
            );
        }

        public IUICommand<T, U> Decorate<T, U>(IUICommand<T, U> command)
        {
            return _decorator.Decorate(
                command
                    .Prepend(BecomeBusy)
                    .Append(BecomeNotBusy)
            );
        }

        public bool IsBusy()
        {
            return _busy;
        }

        private void BecomeBusy()
        {
            _busy = true;
        }

        private void BecomeNotBusy()
        {
            _busy = false;
        }
    }
}
