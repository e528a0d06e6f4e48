/*
 * Starts a linked workflow and remembers the new execution's id. The execution id holds no value
 * until Start succeeds. Start runs through the base class's AsyncTask and calls the start delegate
 * with the fixed workflow id and start trinkets. A returned Guid becomes the execution id. A
 * returned exception goes to the start error handler and leaves the id as it was.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    internal class LinkedWorkflowBridge : Bridge, ILinkedWorkflowQuerist, ILinkedWorkflowMutator
    {
        private readonly Guid _workflowId;
        private readonly TrinketDictionary _startTrinkets;
        private readonly Func<Guid, TrinketDictionary, Task<Either<Guid, Exception>>> _startWorkflow;
        private readonly IStartErrorHandler _startErrorHandler;
        /// <summary>
        /// Holds no value until a start succeeds; a later successful Start replaces it.
        /// </summary>
        private IMaybe<Guid> _executionId = Actually.No<Guid>();

        public LinkedWorkflowBridge(
                IExceptionCatcher errorHandler,
                Guid workflowId,
                TrinketDictionary startTrinkets,
                Func<Guid, TrinketDictionary, Task<Either<Guid, Exception>>> startWorkflow,
                IStartErrorHandler startErrorHandler)
            : base(errorHandler)
        {
            _workflowId = workflowId;
            _startTrinkets = startTrinkets;
            _startWorkflow = startWorkflow;
            _startErrorHandler = startErrorHandler;
        }

        public IMaybe<Guid> ExecutionId() => _executionId;

        public Task Start() => AsyncTask(async () =>
        {
            Either<Guid, Exception> executionIdOrError = await _startWorkflow(_workflowId, _startTrinkets);
            executionIdOrError.Switch(
                id => SetExecutionId(id),
                error => _startErrorHandler.HandleStartError(error));
        });

        private void SetExecutionId(Guid id) => _executionId = id.ToSome();
    }
}
