/*
 * Wraps a single DateTimeOffset as the key of a sync work category.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public readonly record struct SyncWorkCategory(DateTimeOffset Date);
