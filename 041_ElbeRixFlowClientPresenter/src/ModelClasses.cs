/*
 * Immutable data carriers for the presenter layer: a favorites on/off notification for an app, a
 * locally downloaded resource with its status and dates, and a queued sync item whose error texts
 * are assembled from its separate error parts.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter;

public sealed class FavoritesChangedEvent
{
    public AppId AppId { get; }

    public bool IsFavoritized { get; }

    public FavoritesChangedEvent(AppId appId, bool isFavoritized)
    {
        AppId = appId;
        IsFavoritized = isFavoritized;
    }
}

public readonly record struct LocalDataResource(
    PreloadReference PreloadReference,
    string Title,
    DownloadStatus Status,
    IMaybe<string> ErrorMessage,
    IMaybe<DateTimeOffset> DownloadTime,
    IMaybe<DateTimeOffset> ExpirationDate);

public readonly record struct SyncWorkItem(
    QueuedExecutionId QueuedExecutionId,
    ExecutionId ExecutionId,
    string Title,
    SyncStatus Status,
    string ErrorTitle,
    IMaybe<string> ErrorMessage,
    string ErrorDetails,
    DateTimeOffset QueuedAt)
{
    public string ErrorDisplayText => Join(ErrorTitle, ErrorMessage.Otherwise(string.Empty));

    public string ErrorClipboardText => Join(ErrorTitle, ErrorMessage.Otherwise(string.Empty), ErrorDetails);

    /// <summary>
    /// Drops null, empty and whitespace-only parts before joining with newlines, so a missing piece
    /// leaves no blank line; e.g. title "A", no message, details "B" gives "A", newline, "B".
    /// </summary>
    private static string Join(params string[] parts) =>
        string.Join(Environment.NewLine, parts.Where(x => string.IsNullOrWhiteSpace(x) == false));
}
