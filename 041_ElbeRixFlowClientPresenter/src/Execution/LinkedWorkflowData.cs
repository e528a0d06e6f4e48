/*
 * Wraps the querist and mutator of a linked workflow behind two calls: Start hands back the task
 * straight from the mutator, and ExecutionId returns whatever the querist reports, which may be no
 * value.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class LinkedWorkflowData
    {
        [NotNull] private readonly ILinkedWorkflowQuerist _querist;
        [NotNull] private readonly ILinkedWorkflowMutator _mutator;

        public LinkedWorkflowData([NotNull] ILinkedWorkflowQuerist querist, [NotNull] ILinkedWorkflowMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;
        }
        [NotNull] public Task Start() { return _mutator.Start(); }

        [NotNull] public IMaybe<Guid> ExecutionId() { return _querist.ExecutionId(); }
    }
}
