/*
 * Asynchronously persists the current run-time session of an execution.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionSessionSaver
    {
        Task SaveRunTimeSessionAsync();
    }
}
