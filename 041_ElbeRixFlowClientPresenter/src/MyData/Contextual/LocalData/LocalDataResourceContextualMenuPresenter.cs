/*
 * Presents the contextual menu for one local data resource. The constructor wraps Initialize and
 * StartDownloadPreloadData as presenter actions. Running OnInitialize posts the resource and its
 * menu items to the view. A download request is not handled here but is forwarded to the owning
 * content presenter's download action. The alias lets the shared DownloadStatus be read as a
 * preload status.
 */
using PreloadDataResourceStatus = ElbeRix.Flow.Client.Presenter.MyData.DownloadStatus;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

/// <summary>
/// Bundles a preload reference with the presenter that serves its menu.
/// </summary>
public sealed record LocalDataResourceContextualMenu(global::Client.Glossary.PreloadReference PreloadReference, ILocalDataResourceContextualMenuPresenter Presenter);

public readonly record struct LocalDataResourceContextualMenuItem(LocalDataResourceContextualMenuItemType ItemType,
  string ItemText);

public class LocalDataResourceContextualMenuPresenter : PagePresenter<ILocalDataResourceContextualMenuView>,
  ILocalDataResourceContextualMenuPresenter
{
  private readonly ILocalDataContentViewPresenter _presenter;
  private readonly ITranslatedStringsResolver _translatedStringsResolver;
  private readonly LocalDataResource _localDataResource;


  public LocalDataResourceContextualMenuPresenter(ILocalDataContentViewPresenter presenter,
    ITranslatedStringsResolver translatedStringsResolver, LocalDataResource localDataResource,
    IUIThreadRunner uiThreadRunner,
    PresenterActionFactory presenterActionFactory) : base(uiThreadRunner, presenterActionFactory)
  {
    _presenter = presenter;
    _translatedStringsResolver = translatedStringsResolver;
    _localDataResource = localDataResource;
    OnInitialize = CreateAction(Initialize);
    OnStartDownloadPreloadData = CreateAction<LocalDataResource>(StartDownloadPreloadData);
  }

  public IPresenterAction OnInitialize { get; }
  public IPresenterAction<LocalDataResource> OnStartDownloadPreloadData { get; }

  private void Initialize()
  {
    // Items are built each time OnInitialize runs, from the resource given to the constructor.
    View.Post(view => view.Initialize(_localDataResource, CreateMenuOptions(_localDataResource)));
  }

  private List<LocalDataResourceContextualMenuItem> CreateMenuOptions(LocalDataResource localDataResource)
  {
    var menuOptions = new List<LocalDataResourceContextualMenuItem>();
    var localDataResourceContextualMenuStrings =
      _translatedStringsResolver.Resolve<ILocalDataResourceContextualMenuStrings>();
    // This always yields exactly one item: Download when the status is NotDownloaded, and
    // DownloadAgain for any other status. Text and type use the same test, so they always match.
    var text = localDataResource.Status == PreloadDataResourceStatus.NotDownloaded
      ? localDataResourceContextualMenuStrings.Download
      : localDataResourceContextualMenuStrings.DownloadAgain;
    var itemType = localDataResource.Status == PreloadDataResourceStatus.NotDownloaded
      ? LocalDataResourceContextualMenuItemType.Download
      : LocalDataResourceContextualMenuItemType.DownloadAgain;
    menuOptions.Add(new LocalDataResourceContextualMenuItem(itemType, text));
    return menuOptions;
  }

  private void StartDownloadPreloadData(LocalDataResource localDataResource)
  {
    // This uses the resource passed to the action, which may differ from the one this menu was
    // built for.
    _presenter.OnDownloadLocalDataResource.Start(localDataResource);
  }
}
