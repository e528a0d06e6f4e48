/*
 * Records a loaded count per user step id. Get returns an IMaybe, so an unrecorded id can yield no
 * value.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using Presenter.Execution;
using Framework.Util;

public interface IUserStepState
{
    void Add(StepInstanceId userStepId, int loaded);

    IMaybe<int> Get(StepInstanceId userStepId);
    void Clear();
}
