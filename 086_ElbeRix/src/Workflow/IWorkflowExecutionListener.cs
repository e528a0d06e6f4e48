using System;
using System.Collections.Generic;
using ElbeRix.Flow.Common.Step;

namespace ElbeRix.Workflow
{
    /// <summary>What a workflow execution reports to the screen that shows it, step by step.</summary>
    public interface IWorkflowExecutionListener
    {
        void OnPushed(IEnumerable<StepModelBase> stepModels);
        void OnPopped(Guid stepInstanceGuid);
        void OnDisplayName(string displayName);
        void OnComplete(Guid stepInstanceGuid);
        void OnError(Guid stepInstanceGuid, Exception exception);
    }
}
