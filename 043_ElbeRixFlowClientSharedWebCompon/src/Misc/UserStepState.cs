/*
 * Stores one integer per step instance. Add keeps the first value for a step, and Get returns an
 * empty maybe for steps never added.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class UserStepState : IUserStepState
    {
        private readonly Dictionary<StepInstanceId,int> _userStepStates = new Dictionary<StepInstanceId, int>();

        public void Add(StepInstanceId userStepId, int loaded)
        {
            // Example: Add(s, 2) followed by Add(s, 5) leaves Get(s) at 2.
            if(Get(userStepId).IsNone())
            {
                _userStepStates.Add(userStepId, loaded);
            }
        }

        public IMaybe<int> Get(StepInstanceId userStepId)
        {
            if(_userStepStates.TryGetValue(userStepId, out var value))
            {
                return value.ToSome();
            }

            return Actually.No<int>();
        }

        public void Clear()
        {
            _userStepStates.Clear();
        }
    }
}
