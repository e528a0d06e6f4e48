using Client.Glossary;

namespace Client.Core.Inbox;

/// <summary>One task of an app's inbox.</summary>
public sealed record InboxTaskMetadata(string Key, bool IsPriority, bool IsPaused, string Title, string Description, DateTimeOffset PlannedDate);

/// <summary>A change of an app version's inbox: its tasks are being generated, were generated, failed or are not generated.</summary>
public abstract record InboxStatusUpdateEvent(AppVersionReference InboxAppReference);

public sealed record TasksGenerationInProgressEvent(AppVersionReference InboxAppReference) : InboxStatusUpdateEvent(InboxAppReference);

public sealed record TasksUpdatedEvent(AppVersionReference InboxAppReference, IReadOnlyList<InboxTaskMetadata> NewTasks) : InboxStatusUpdateEvent(InboxAppReference);

public sealed record TaskGenerationFailedEvent(AppVersionReference InboxAppReference, IReadOnlyList<InboxTaskMetadata> RunningTasks) : InboxStatusUpdateEvent(InboxAppReference);

public sealed record TasksNotGeneratedEvent(AppVersionReference InboxAppReference) : InboxStatusUpdateEvent(InboxAppReference);
