/*
 * Describes a pending workflow action that can be executed, deleted, reset, or escalated as a help
 * request, and the parts it is made of. The action reports its own status, error text and
 * help-request state, while each part keeps its own status, timestamp and last error. A part
 * executes against a runtime session, a server error translation bus, a packing kit and a time
 * measurement. It also builds its overview text from a language code and translations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IPendingWorkflowAction
    {
        string Title { get; }
        string IconString { get; }
        Guid ProcessIdentity { get; }
        string Identifier { get; }

        PendingWorkflowActionStatus Status { get; }
        /// <summary>
        /// The help-request status, response comment and flag have setters, so callers can update
        /// them from outside the action.
        /// </summary>
        SharedHelpRequestStatus HelpRequestStatus { get; set; }  
        string HelpRequestResponseComment { get; set; }
        bool HasHelpRequest { get; set; }

        string ErrorMessage { get; }
        bool CanAskForHelp { get; }
        Task<string> AskForHelp(string comment, string errorMessage, string instanceName, string transactionName);
        QueueItem HelpTaskOrNull { get; }
 
        IEnumerable<IPendingWorkflowActionPart> Parts { get; }

        ValueTask Delete();
        ValueTask ResetStatus();
        Task<bool> Execute();
    }

    public interface IPendingWorkflowActionPart
    {
        PendingWorkflowActionPartStatus Status { get; }
        bool ShowInOverview { get; }
        string GetOverviewText(string languageCode, Translations translations);
        bool CanAskForHelp { get; }
        string Identifier { get; }
        DateTime Timestamp { get; }
        string LastError { get; }

        Task<string> AskForHelp(RuntimeSession session,
                                     string comment,
                                     string errorMessage,
                                     string instanceName,
                                     string transactionName);
        Task Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, ElbeRix.Framework.Diagnostic.TimeMeasurement measurement);
    }

    /// <summary>
    /// Action-level status names a failure Faulted, while part-level status calls it Error.
    /// </summary>
    public enum PendingWorkflowActionStatus
    {
        Waiting,
        Faulted,
        Done
    }

    public enum PendingWorkflowActionPartStatus
    {
        Waiting,
        Error,
        Done
    }
}
