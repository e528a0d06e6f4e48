/*
 * One part of a pending workflow action: its status, its optional overview text built from
 * translations, and a help request made within a runtime session.
 */
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IPendingWorkflowActionPart
    {
        PendingWorkflowActionPartStatus Status { get; }
        bool ShowInOverview { get; }
        string GetOverviewText(string languageCode, Translations translations);
        bool CanAskForHelp { get; }
        string AskForHelp(RuntimeSession session, string comment, string errorMessage, string instanceName, string transactionName);
    }
}
