/*
 * Read-side contract of a running execution. It gives the current state for a given movement,
 * theme colours, the workflow name and ids, pinned steps, position checks and capability flags.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionQuerist
    {
        WorkflowStateData CurrentStateData(ExecutionMovement movement);
        string ThemeColorHexCodeForBanner();
        string WorkflowName();
        IEnumerable<IPinnedStepQuerist> PinnedSteps();
        bool IsAtEnd();
        bool IsAtBeginning();
        bool IsAtFirstStep();
        IMaybe<LinkedWorkflowData> LinkedWorkflow(IStartErrorHandler startErrorHandler);
        bool CanGoBack();
        bool CanQuit();
        bool CanPause();
        ExecutionMovement LastMovement();
        /// <summary>
        /// Returns whether this is a subworkflow as a bool and gives its SubworkflowType through
        /// the out parameter.
        /// </summary>
        bool IsSubworkflow(out SubworkflowType type);
        ColorCode ThemeColorCodeForButton();
        IMaybe<Guid> InboxId();
        IMaybe<Guid> ParentExecutionId();
        Guid WorkflowIdentity();
        Guid ExecutionId();
        bool CanReload();
        IMaybe<int> AutoForwarding();
        bool CanScan();
        bool HasBleIntention();
    }
}
