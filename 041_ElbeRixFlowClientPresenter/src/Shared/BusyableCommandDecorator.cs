/*
 * Wraps UI commands so that each run first asks the busy source and, while it reports busy,
 * returns a completed task instead of running the inner command. The check happens at run time,
 * not when decorating, so the same wrapped command can be skipped on one call and run on the next.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class BusyableCommandDecorator
        : ICommandDecorator
    {
        public BusyableCommandDecorator(IBusySource busySource)
        {
            BusySource = busySource;
        }

        public IBusySource BusySource { get; }

        public IUICommand Decorate(IUICommand command)
        {
            return new UICommand(
                () => BusySource.IsBusy()
                    ? Task.FromResult(0)
                    : command.Run()
            );
        }

        public IUICommand<T> Decorate<T>(IUICommand<T> command)
        {
            return new UICommand<T>(
                arg => BusySource.IsBusy()
                    ? Task.FromResult(0)
                    : command.Run(arg)
            );
        }

        public IUICommand<T, U> Decorate<T, U>(IUICommand<T, U> command)
        {
            return new UICommand<T, U>(
                (argT, argU) => BusySource.IsBusy()
                    ? Task.FromResult(0)
                    : command.Run(argT, argU)
            );
        }
    }
}
