namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

/// <summary>
/// Order in which the inbox lists its tasks.
/// </summary>
public enum InboxSortMode
{
    None,
    DateAscending,
    DateDescending,
    Starred,
    Important,
    ById = None,
    ByDueDate = DateAscending,
    ByCreatedDate = DateDescending,
    ByTitle
}
