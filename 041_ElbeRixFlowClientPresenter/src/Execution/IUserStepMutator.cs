/*
 * Leaves the current user step through the given exit.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IUserStepMutator
    {
        void TakeExit(UserStepExit exit);
    }
}
