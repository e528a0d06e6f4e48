/*
 * Starts a linked workflow asynchronously and returns no result.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface ILinkedWorkflowMutator
    {
        Task Start();
    }
}
