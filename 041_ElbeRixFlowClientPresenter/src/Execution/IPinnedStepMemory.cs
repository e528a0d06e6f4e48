/*
 * Stores the active pinned step, or no active step, and a boolean size setting; PutPinnedStepSize
 * takes no argument.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IPinnedStepMemory
    {
        IMaybe<PinnedStepId> GetActivePinnedStep();

        bool GetPinnedStepSize();

        void PutActivePinnedStep(PinnedStepId id);

        void PutNoActivePinnedStep();

        void PutPinnedStepSize();
    }
}
