using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// While a workflow execution is interrupted, there will be some actions scheduled for later, so whenever the user issues a string of workflows - handovers or step outputs,
    /// they may be deferred so that the user's UI is not blocking them during the function call. Actions are a light weight representation of a job that is either scheduled,
    /// or progress so far is kept within it, i.e. done report services or whatnot.
    /// </summary>
    public interface IPendingWorkflowAction
    {
        /// <summary>
        /// A deferred unit of work shown in the offline queue. It can be retried, deleted or
        /// escalated through a help request.
        /// </summary>
        String Title { get; }
        String IconString { get; }
        Guid ProcessIdentity { get; }
        String Identifier { get; }
        /// <summary>
        /// Waiting is the only non-terminal value. Faulted and Done end the action unless
        /// ResetStatus is called.
        /// </summary>
        PendingWorkflowActionStatus Status { get; }
        SharedHelpRequestStatus HelpRequestStatus { get; set; }
        String HelpRequestResponseComment { get; set; }
        /// <summary>
        /// These three help-request members are settable so that the state can be updated after the
        /// server responds.
        /// </summary>
        bool HasHelpRequest { get; set; }

        void Execute();
        /// <summary>
        /// The out flag tells the caller whether to go on processing later queued actions.
        /// </summary>
        void Execute(out bool shouldContinue);
        void Delete();
        void ResetStatus();
        /// <summary>
        /// Meaningful when Status is Faulted.
        /// </summary>
        String ErrorMessage { get; }
        bool CanAskForHelp { get; }
        /// <summary>
        /// Only meaningful when CanAskForHelp is true.
        /// </summary>
        String AskForHelp(string comment, string errorMessage, string instanceName, string transactionName);

        /// <summary>
        /// Fetches a help task associated with this pending action, or null if there isn't one
        /// </summary>
        QueueItem HelpTaskOrNull { get; }

        /// <summary>
        /// The smaller steps that make up this action, each with its own status and overview text.
        /// </summary>
        IEnumerable<IPendingWorkflowActionPart> Parts { get; }
    }
}
