/*
 * Fans each job event out to a set of listeners fixed at construction, so one IJobListener slot
 * can feed several observers. Every callback passes its arguments unchanged to each listener.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    internal class CompositeJobListener : IJobListener
    {
        /// <summary>
        /// The params array reference is kept as given, not copied. Constructed with no arguments,
        /// it is empty and every event does nothing.
        /// </summary>
        private readonly IJobListener[] _listeners;

        public CompositeJobListener(params IJobListener[] listeners)
        {
            _listeners = listeners;
        }

        public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
        {
            _listeners.ForEach(listener => listener.OnBacktrack(stepInstances));
        }

        public void OnEnteredStep(WorkflowStepInstance stepInstance)
        {
            _listeners.ForEach(listener => listener.OnEnteredStep(stepInstance));
        }

        public void OnExitedStep(WorkflowStepInstance stepInstance)
        {
            _listeners.ForEach(listener => listener.OnExitedStep(stepInstance));
        }

        public void OnFinished(RecordTrinket resultOrNull, System.Guid nextWorkflowOrEmpty)
        {
            _listeners.ForEach(listener => listener.OnFinished(resultOrNull, nextWorkflowOrEmpty));
        }

        public void OnHandover()
        {
            _listeners.ForEach(listener => listener.OnHandover());
        }
    }
}
