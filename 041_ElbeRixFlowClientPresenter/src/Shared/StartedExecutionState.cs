/*
 * Mutable holder for an optional ExecutionStartInfo: it starts empty, Set replaces the value and
 * Reset empties it again, so Get always returns the latest state.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class StartedExecutionState
    {
        private IMaybe<ExecutionStartInfo> _state = Actually.No<ExecutionStartInfo>();

        public IMaybe<ExecutionStartInfo> Get()
        {
            return _state;
        }

        public void Set(IMaybe<ExecutionStartInfo> state)
        {
            _state = state;
        }

        public void Reset()
        {
            _state = Actually.No<ExecutionStartInfo>();
        }
    }
}
