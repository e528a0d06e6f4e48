/*
 * Turns step entries into screen messages. A machine step passes its client message through
 * Actually.IfNotNullOrEmpty. A checkpoint step passes its title and text to the checkpoint
 * callback. Every step exit sends an empty message, which clears the one shown, and a following
 * machine step then sets a new one. Backtrack, finish and handover are ignored.
 */
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    internal class JobListener : IJobListener
    {
        private readonly Action<IMaybe<string>> _onNextMessage;
        private readonly Action<string, string> _onCheckpoint;

        public JobListener(Action<IMaybe<string>> onNextMessage, Action<string, string> onCheckpoint)
        {
            _onNextMessage = onNextMessage;
            _onCheckpoint = onCheckpoint;
        }

        public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
        {
        }

        public void OnEnteredStep(WorkflowStepInstance stepInstance)
        {
            // Steps that are neither machine nor checkpoint steps send nothing on entry.
            if (stepInstance.IsMachine())
            {
                string message = stepInstance.AsMachine().ClientMessage;
                _onNextMessage(Actually.IfNotNullOrEmpty(message).Then(() => message));
            }
            else if (stepInstance.IsCheckpoint())
            {
                var title = stepInstance.AsCheckpoint().Title;
                var text = stepInstance.AsCheckpoint().Text;
                _onCheckpoint(title, text);
            }
        }

        public void OnExitedStep(WorkflowStepInstance stepInstance)
        {
            _onNextMessage(Actually.No<string>());
        }

        public void OnFinished(RecordTrinket resultOrNull, Guid nextWorkflowOrEmpty)
        {
        }

        public void OnHandover()
        {
        }
    }
}
