/*
 * A single asynchronous Refresh action for a join step.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IJoinStepMutator
    {
        Task Refresh();
    }
}
