/*
 * Wraps another control-completed listener so that one fixed action runs just before each
 * forwarded completion and another runs just after it.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class PreAndPostActionControlListenerDecorator : IControlCompletedListener
    {
        private readonly IControlCompletedListener _listener;
        private readonly Action _preAction;
        private readonly Action _postAction;

        public PreAndPostActionControlListenerDecorator(IControlCompletedListener listener, Action preAction, Action postAction)
        {
            _listener = listener;
            _preAction = preAction;
            _postAction = postAction;
        }

        public void ControlCompleted(IControlPresenter presenter)
        {
            // There is no try/finally, so if the wrapped listener throws, the post action is
            // skipped.
            _preAction();
            _listener.ControlCompleted(presenter);
            _postAction();
        }
    }
}
