/*
 * Three result types each hold the querist and the ids of one search hit, and fetch their display
 * data from the querist on every property read instead of storing it. AppPackageSearchResult is
 * keyed by a package id alone. AppSearchResult and InboxSearchResult are keyed by a package id
 * plus an app id and use the same per-app lookups. The inbox variant adds a task count. Most
 * values come back as IMaybe, so callers must handle a missing title, icon or color.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Search;

/// <summary>
/// A hit on a whole application package. Its title, icon and color come from the package-level
/// querist methods.
/// </summary>
public class AppPackageSearchResult
{
    private readonly ISearchViewQuerist _querist;
    private readonly ApplicationPackageId _appPackageId;

    public AppPackageSearchResult(ISearchViewQuerist querist, ApplicationPackageId appPackageId)
    {
        _querist = querist;
        _appPackageId = appPackageId;
    }

    /// <summary>
    /// Nothing is cached in these classes, so each read of a property is a fresh querist call.
    /// </summary>
    public IMaybe<string> Title => _querist.TitleOfAppPackage(_appPackageId);
    public IMaybe<string> Icon => _querist.IconOfAppPackage(_appPackageId);
    public IMaybe<string> Color => _querist.ColorOfAppPackage(_appPackageId);
    public ApplicationPackageId Id => _appPackageId;
}

/// <summary>
/// A hit on a non-inbox app. It also exposes the owning package's title, so a list can show which
/// package the app belongs to.
/// </summary>
public class AppSearchResult
{
    private readonly ISearchViewQuerist _querist;
    private readonly ApplicationPackageId _applicationPackageId;
    private readonly AppId _appId;

    public AppSearchResult(ISearchViewQuerist querist, ApplicationPackageId applicationPackageId, AppId appApplicationId)
    {
        _querist = querist;
        _applicationPackageId = applicationPackageId;
        _appId = appApplicationId;
    }

    public AppId ApplicationId => _appId;
    public ApplicationPackageId ApplicationPackageId => _applicationPackageId;
    public IMaybe<string> Description => _querist.Description(_applicationPackageId, _appId);
    public IMaybe<string> Title => _querist.Title(_applicationPackageId, _appId);
    public IMaybe<string> Icon => _querist.Icon(_applicationPackageId, _appId);
    public IMaybe<string> Color => _querist.Color(_applicationPackageId, _appId);
    public IMaybe<bool> HasError => _querist.HasErrors(_applicationPackageId, _appId);
    public IMaybe<AppArchitectureType> AppArchitectureType => _querist.GetAppArchitectureType(_applicationPackageId, _appId);
    /// <summary>
    /// Paused and favorite state are looked up by app id alone, without the package id that the
    /// other lookups pass.
    /// </summary>
    public bool IsApplicationPaused => _querist.IsApplicationPaused(_appId);
    public bool IsApplicationFavorized => _querist.IsAppFavorized(_appId);
    public IMaybe<string> ApplicationPackageTitle => _querist.TitleOfAppPackage(_applicationPackageId);
}

/// <summary>
/// A hit on an inbox app. It uses the same per-app lookups as AppSearchResult, plus a task count.
/// </summary>
public class InboxSearchResult
{
    private readonly ISearchViewQuerist _querist;
    private readonly ApplicationPackageId _appPackageId;
    private readonly AppId _inboxAppId;

    public InboxSearchResult(ISearchViewQuerist querist, ApplicationPackageId appPackageId, AppId inboxAppId)
    {
        _querist = querist;
        _appPackageId = appPackageId;
        _inboxAppId = inboxAppId;
    }

    public IMaybe<string> Title => _querist.Title(_appPackageId, _inboxAppId);
    public IMaybe<string> Description => _querist.Description(_appPackageId, _inboxAppId);
    public IMaybe<string> Icon => _querist.Icon(_appPackageId, _inboxAppId);
    public IMaybe<string> Color => _querist.Color(_appPackageId, _inboxAppId);
    public IMaybe<bool> HasError => _querist.HasErrors(_appPackageId, _inboxAppId);
    public AppId AppId => _inboxAppId;
    public ApplicationPackageId AppPackageId => _appPackageId;
    /// <summary>
    /// The count is already a string from NumberOfTasks, keyed only by the inbox app id.
    /// </summary>
    public string NumberOfItems => _querist.NumberOfTasks(_inboxAppId);
    public bool IsApplicationFavorized => _querist.IsAppFavorized(_inboxAppId);
    public IMaybe<string> ApplicationPackageTitle => _querist.TitleOfAppPackage(_appPackageId);
}
