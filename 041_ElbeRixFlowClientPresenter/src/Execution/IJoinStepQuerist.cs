/*
 * Reports whether a join step can continue, and gives its step instance id.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IJoinStepQuerist
    {
        bool CanContinue();
        StepInstanceId StepInstanceIdentifier();
    }
}
