/*
 * Chains several command decorators into one: each Decorate overload feeds the command through the
 * inner decorators in array order, each wrapping the previous result, so the last decorator ends
 * up outermost. With no inner decorators the command is returned unchanged.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class CompositeCommandDecorator : ICommandDecorator
    {
        public CompositeCommandDecorator(params ICommandDecorator[] innerDecorators)
        {
            InnerDecorators = innerDecorators;
        }

        public ICommandDecorator[] InnerDecorators { get; }

        public IUICommand Decorate(IUICommand command)
        {
            // With decorators A then B, the result is B.Decorate(A.Decorate(command)).
            foreach (var decorator in InnerDecorators)
                command = decorator.Decorate(command);

            return command;
        }

        public IUICommand<T> Decorate<T>(IUICommand<T> command)
        {
            foreach (var decorator in InnerDecorators)
                command = decorator.Decorate(command);

            return command;
        }

        public IUICommand<T, U> Decorate<T, U>(IUICommand<T, U> command)
        {
            foreach (var decorator in InnerDecorators)
                command = decorator.Decorate(command);

            return command;
        }
    }
}
