/*
 * Presents the list of locally stored data resources. It lets the user download all of them or
 * one, and opens a contextual menu for an item. Items are reloaded through the querist when a
 * preload reference changes or an expiration check fires. Both subscriptions are added when the
 * view enrolls and removed when it unenrolls. Every view change goes through View.Post.
 */
using System.Collections.Immutable;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

/// <summary>
/// The item type handed to the view and to the per-item actions; PreloadReference is the key used
/// to re-query a single item and to build its contextual menu.
/// </summary>
public record LocalDataResource(PreloadReference PreloadReference, AppId AppId, AppVersion AppVersion, ApplicationPackageId? PackageId, string Title, string Icon, string IconColor, DownloadStatus Status);

/// <summary>
/// Unlike LocalDataResource, this has no PreloadReference and its PackageId is not nullable.
/// </summary>
public record AppWithLocalData(AppId AppId, AppVersion AppVersion, ApplicationPackageId PackageId, string Title, string Icon, string IconColor, DownloadStatus Status);


public class LocalDataContentViewPresenter : PagePresenter<ILocalDataContentView>, ILocalDataContentViewPresenter, IPreloadExpirationCheckListener
{
    public IPresenterAction OnInitialize { get; }
    public IPresenterAction OnDownloadAllLocalDataResources { get; }
    public IPresenterAction<LocalDataResource> OnDownloadLocalDataResource { get; }
    public IPresenterAction<LocalDataResource> OnOpenContextualMenu { get; }

    private readonly ILocalDataContentViewQuerist _querist;
    private readonly ILocalDataContentViewMutator _mutator;
    private readonly Shared.IUIThreadRunner _runner;
    private readonly IPreloadReferenceChangeListener _preloadReferenceChangeListener;
    private readonly Execution.ITranslatedStringsResolver _translatedStringsResolver;
    private readonly IPreloadExpirationCheckScheduler _preloadExpirationCheckScheduler;
    private readonly Client.Presenter.Shared.PresenterActions.PresenterActionFactory _presenterActionFactory;

    public LocalDataContentViewPresenter(
        ILocalDataContentViewQuerist querist,
        ILocalDataContentViewMutator mutator,
        Shared.IUIThreadRunner runner,
        IPreloadReferenceChangeListener preloadReferenceChangeListener,
        Execution.ITranslatedStringsResolver translatedStringsResolver,
        IPreloadExpirationCheckScheduler preloadExpirationCheckScheduler,
        Client.Presenter.Shared.PresenterActions.PresenterActionFactory presenterActionFactory) : base(runner, presenterActionFactory)
    {
        _querist = querist;
        _runner = runner;
        _preloadReferenceChangeListener = preloadReferenceChangeListener;
        _translatedStringsResolver = translatedStringsResolver;
        _preloadExpirationCheckScheduler = preloadExpirationCheckScheduler;
        _presenterActionFactory = presenterActionFactory;
        _mutator = mutator;

        // The policy passes busy status to the view; only OnInitialize gets it, so only the first
        // load shows a busy indicator.
        var loadMaskPolicy = new Client.Presenter.Shared.PresenterActions.LoadMaskPresenterActionPolicy(status =>
        {
            View.Post(v => v.SetBusyness(status));
        });

        OnInitialize = CreateAction(Initialize, loadMaskPolicy);
        OnDownloadAllLocalDataResources = CreateAction(DownloadAllLocalDataResources);
        OnDownloadLocalDataResource = CreateAction<LocalDataResource>(DownloadLocalDataResource);
        OnOpenContextualMenu = CreateAction<LocalDataResource>(OpenContextualMenu);

    }
    
    /// <summary>
    /// The event handler and the scheduler listener are registered here and must be removed in
    /// OnViewUnenrolled, or both sources keep calling this presenter after its view is gone.
    /// </summary>
    protected override void OnViewEnrolled()
    {
        _preloadReferenceChangeListener.OnPreloadReferenceChanged += ReceiveLocalDataResourceStatusUpdate;
        _preloadExpirationCheckScheduler.AddListener(this);
    }
    
    protected override void OnViewUnenrolled()
    {
        _preloadReferenceChangeListener.OnPreloadReferenceChanged -= ReceiveLocalDataResourceStatusUpdate;
        _preloadExpirationCheckScheduler.RemoveListener(this);
    }


    async Task Initialize()
    {
        var localDataResources = await _querist.GetLocalDataResources();
        View.Post(view => view.Initialize(_querist.GetNameOfApp(), localDataResources.ToImmutableList()));
    }

    /// <summary>
    /// Fetches the current list from the querist rather than using what the view shows, then passes
    /// the whole list to the mutator in a single call.
    /// </summary>
    async Task DownloadAllLocalDataResources()
    {
        var localDataResources = await _querist.GetLocalDataResources();
        _mutator.StartDownloadLocalDataResources(localDataResources);
    }
    
    void DownloadLocalDataResource(LocalDataResource localDataResource)
    {
        // Wraps the single item in a one-element collection so the same mutator method serves both
        // single and bulk downloads.
        _mutator.StartDownloadLocalDataResources([localDataResource]);
    }
    
    /// <summary>
    /// async void is needed to match the event handler signature, so the event source cannot await
    /// the refresh or catch its exceptions.
    /// </summary>
    async void ReceiveLocalDataResourceStatusUpdate(object? sender, (PreloadReference PreloadReference, bool Failed) eventArgs)
    {
        await UpdateItem(eventArgs.PreloadReference);
    }

    /// <summary>
    /// Re-queries one item by its preload reference; when the result holds no value, the view is
    /// left unchanged.
    /// </summary>
    async ValueTask UpdateItem(PreloadReference preloadReference)
    {
        var result = await _querist.GetLocalDataResource(preloadReference);
        if (!result.TryGetValue(out var localDataResource))
        {
            return;
        }
        View.Post(view => view.UpdateItem(localDataResource));
    }

    void OpenContextualMenu(LocalDataResource localDataResource)
    {
        // A new menu presenter is built on each call and receives this presenter, the selected
        // item and the shared runner and action factory.
        var ctxPresenter = new Contextual.LocalData.LocalDataResourceContextualMenuPresenter(
            this, _translatedStringsResolver, localDataResource, _runner, _presenterActionFactory);
        var menu = new Contextual.LocalData.LocalDataResourceContextualMenu(localDataResource.PreloadReference, ctxPresenter);
        View.Post(view => view.OpenContextualMenu(menu));
    }

    /// <summary>
    /// Called by the expiration scheduler; it replaces all items through UpdateItems instead of
    /// calling Initialize, so the app name is not sent again.
    /// </summary>
    public async Task OnResourceExpired()
    {
        var localDataResources = await _querist.GetLocalDataResources();
        View.Post(view => view.UpdateItems(localDataResources.ToImmutableList()));
    }
}
