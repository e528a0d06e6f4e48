/*
 * Presents one inbox by its id. Every displayed value, including task count and the loading and
 * failure flags, is read from the package-content querist at each access rather than cached.
 */
using ElbeRix.Flow.Client.Presenter.Home.Package;
using Client.Glossary;


namespace ElbeRix.Flow.Client.Presenter.Home;

public class InboxApp
{
    private readonly IApplicationPackageContentQuerist _source;
    private readonly AppId _inboxId;

    public InboxApp(IApplicationPackageContentQuerist source, AppId inboxId)
    {
        _source = source;
        _inboxId = inboxId;
    }

    public AppId Id => _inboxId;
    public string Title => _source.TitleOfInbox(_inboxId);
    public string Description => _source.DescriptionOfInbox(_inboxId);
    public string VersionNumber => _source.VersionNumberOfInbox(_inboxId);
    public string Icon => _source.IconOfInbox(_inboxId);
    public string HexColor => _source.HexColorOfInbox(_inboxId);
    public int NbrOfTasks => _source.NbrOfTaskOfInbox(_inboxId);
    public bool IsLoading => _source.IsLoading(_inboxId);
    public bool IsFavorite => _source.IsAppFavorized(_inboxId);
    public bool HasErrors => _source.HasErrors(_inboxId);
    /// <summary>
    /// Distinct from HasErrors because it comes from a refresh-failure query, so the two flags can
    /// differ.
    /// </summary>
    public bool FailedDuringLoading => _source.FailedDuringRefresh(_inboxId);
}
