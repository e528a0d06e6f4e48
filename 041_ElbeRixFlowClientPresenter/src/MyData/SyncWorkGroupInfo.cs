/*
 * Describes one sync work group: its execution, title, status, creation time and a preformatted
 * completion counter.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public readonly record struct SyncWorkGroupInfo(
        ExecutionId ExecutionId,
        string Title,
        SyncStatus Status,
        DateTimeOffset CreatedAt,
        string FormattedCompletionCounter 
);
