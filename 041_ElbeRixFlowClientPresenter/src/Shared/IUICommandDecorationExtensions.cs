/*
 * Gives decorators a fluent form for the plain, one-argument and two-argument command types:
 * command.DecoratedBy(d) is just d.Decorate(command), so several calls can be chained left to
 * right, each wrapping the previous result.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class IUICommandDecorationExtensions
    {
        public static IUICommand DecoratedBy(this IUICommand command, ICommandDecorator decorator)
        {
            return decorator.Decorate(command);
        }

        public static IUICommand<T> DecoratedBy<T>(this IUICommand<T> command, ICommandDecorator decorator)
        {
            return decorator.Decorate(command);
        }

        public static IUICommand<T1, T2> DecoratedBy<T1, T2>(this IUICommand<T1, T2> command,
            ICommandDecorator decorator)
        {
            return decorator.Decorate(command);
        }
    }
}
