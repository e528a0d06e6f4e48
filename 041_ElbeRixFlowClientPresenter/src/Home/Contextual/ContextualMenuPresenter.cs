/*
 * Builds the options menu either for a home-screen workflow or for an application, and turns a
 * clicked option into a command of the screen that opened it. The constructor used decides the
 * mode: the workflow constructor sets _workflow, and the application constructor sets _appId and
 * the host. Initialize picks the options from the workflow's paused state or the presence of an
 * app id and posts them to the view. ItemClicked then runs the matching home presenter command or
 * the host's stop or restart command.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Package;
using ElbeRix.Flow.Client.Presenter.Search;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Contextual;

public enum ContextualMenuItemType
{
    Run,
    Resume,
    Restart,
    Stop,
    Open
}

public readonly record struct ContextualMenuItem(ContextualMenuItemType ItemType, string ItemText);

public interface IContextualMenuView
{
    void Initialize(Workflow workflow, List<ContextualMenuItem> menuItems);
}

public interface IContextualMenuPresenter : IPagePresenter<IContextualMenuView>
{
    IStartableCommand OnInitialize { get; }

    IStartableCommand<ContextualMenuItemType> OnItemClicked { get; }
}

/// <summary>
/// The options of a workflow or app of the home screen, the search or an application package,
/// handed back to the screen that opened the menu.
/// </summary>
public class ContextualMenuPresenter : PagePresenter<IContextualMenuView>, IContextualMenuPresenter
{
    private readonly Workflow _workflow;
    private readonly IHomeViewPresenter _homePresenter;
    /// <summary>
    /// Starts as no id, so the workflow constructor leaves the menu in workflow mode.
    /// </summary>
    private readonly IMaybe<AppId> _appId = Actually.No<AppId>();
    private readonly Either<IApplicationPackageContentPresenter, IHomeViewPresenter, ISearchViewPresenter> _host;
    private readonly Func<IContextualMenuStrings> _strings;

    public ContextualMenuPresenter(Workflow workflow, IHomeViewPresenter homePresenter, IHomeViewStrings homeViewStrings,
        bool isWebClient)
    {
        _workflow = workflow;
        _homePresenter = homePresenter;
        // The cast yields null when the home strings do not also implement IContextualMenuStrings,
        // which is why Initialize reads every text with ?.
        _strings = () => homeViewStrings as IContextualMenuStrings;
        OnInitialize = new ActionStartableCommand(Initialize);
        OnItemClicked = new ActionStartableCommand<ContextualMenuItemType>(ItemClicked);
    }

    public ContextualMenuPresenter(Either<AppId, FavoriteApp, SearchResultApp> app, AppArchitectureType architectureType,
        Either<IApplicationPackageContentPresenter, IHomeViewPresenter, ISearchViewPresenter> host,
        Either<IApplicationPackageContentQuerist, IHomeViewQuerist, ISearchViewQuerist> querist,
        SingleTranslationResolver<IContextualMenuStrings> strings, IUIThreadRunner uiThreadRunner,
        PresenterActionFactory presenterActionFactory)
    {
        // An AppId is used as it is and a favorite gives its AppId. A search result app gives no
        // id, so its menu gets no options and clicks on it do nothing.
        _appId = app.Match(id => id.ToSome(), favorite => favorite.AppId.ToSome(), _ => Actually.No<AppId>());
        _host = host;
        // Read through a delegate, so the resolver's strings are taken when Initialize runs, not
        // at construction.
        _strings = () => strings.Strings;
        OnInitialize = new ActionStartableCommand(Initialize);
        OnItemClicked = new ActionStartableCommand<ContextualMenuItemType>(ItemClicked);
    }

    public IStartableCommand OnInitialize { get; }

    public IStartableCommand<ContextualMenuItemType> OnItemClicked { get; }

    private void Initialize()
    {
        var strings = _strings();
        var items = new List<ContextualMenuItem>();
        // A paused workflow offers Resume, Restart and Stop, and any other workflow only Run. An
        // app with an id offers Restart and Stop; anything else gets an empty list.
        if (_workflow != null && _workflow.IsPaused)
        {
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Resume, strings?.Resume));
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Restart, strings?.Restart));
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Stop, strings?.Stop));
        }
        else if (_workflow != null)
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Run, strings?.Run));
        else if (_appId.IsSome())
        {
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Restart, strings?.Restart));
            items.Add(new ContextualMenuItem(ContextualMenuItemType.Stop, strings?.Stop));
        }

        View.Post(view => view.Initialize(_workflow, items));
    }

    private void ItemClicked(ContextualMenuItemType type)
    {
        if (_workflow != null)
        {
            switch (type)
            {
                // Run and Resume both start the workflow by its identity; Open has no case and
                // does nothing.
                case ContextualMenuItemType.Run:
                case ContextualMenuItemType.Resume:
                    _homePresenter.OnStartWorkflow.Run(_workflow.Identity);
                    break;
                case ContextualMenuItemType.Restart:
                    _homePresenter.OnRestartWorkflow.Run(_workflow.Identity);
                    break;
                case ContextualMenuItemType.Stop:
                    _homePresenter.OnStopWorkflow.Run(_workflow.Identity);
                    break;
            }

            return;
        }

        _appId.IfSome(appId =>
        {
            // The home screen host has no app commands, so its pair is null and the ?.Start call
            // skips it. Any type other than Stop selects restart; for example, Stop on a package
            // menu runs package.OnStopApplication with the app id, and Restart runs
            // OnRestartApplication.
            var (stop, restart) = _host.Match(
                package => (package.OnStopApplication, package.OnRestartApplication),
                home => (null, null),
                search => (search.OnStopApplication, search.OnRestartApplication));
            (type == ContextualMenuItemType.Stop ? stop : restart)?.Start(appId);
        });
    }
}
