/*
 * Turns a one-argument command into a no-argument command that runs it with the given argument.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class IUICommandExtensions
    {
        public static IUICommand Apply<TArg>(this IUICommand<TArg> command, TArg arg)
        {
            return new UICommand(() => command.Run(arg));
        }
    }
}
