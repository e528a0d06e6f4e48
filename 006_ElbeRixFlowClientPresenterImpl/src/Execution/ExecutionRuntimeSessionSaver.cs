/*
 * Saves one runtime session: the writer and the session are fixed at construction. Each call to
 * SaveRunTimeSessionAsync passes that same session object to the writer's PutSession and completes
 * when the writer's task does.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using System.Threading.Tasks;
using Runtime = ElbeRix.Flow.Client.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class ExecutionRuntimeSessionSaver : IExecutionSessionSaver
    {
        private readonly IApplicationStateWriter _stateWriter;
        private readonly Runtime.RuntimeSession _session;

        public ExecutionRuntimeSessionSaver(IApplicationStateWriter stateWriter, Runtime.RuntimeSession session)
        {
            _stateWriter = stateWriter;
            _session = session;
        }

        public async Task SaveRunTimeSessionAsync()
        {
            await _stateWriter.PutSession(_session);
        }
    }
}
