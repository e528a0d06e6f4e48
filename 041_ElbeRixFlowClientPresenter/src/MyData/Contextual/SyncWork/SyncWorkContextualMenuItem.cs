/*
 * Pairs the kind of a sync work contextual menu entry with the text it shows.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;

public readonly record struct SyncWorkContextualMenuItem(
        SyncWorkContextualMenuItemType ItemType,
	string ItemText
);
