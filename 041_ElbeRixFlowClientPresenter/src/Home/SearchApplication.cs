/*
 * Adapts a search result to the shared application interface. Package and app id are fixed at
 * construction, and display data is queried through the search querist on each read.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Search;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

public class SearchApplication : IApplication
{
    private readonly ApplicationPackageId _packageId;
    private readonly AppId _appId;
    private readonly ISearchViewQuerist _querist;

    public SearchApplication(ISearchViewQuerist querist, AppId appId, ApplicationPackageId packageId)
    {
        _querist = querist;
        _appId = appId;
        _packageId = packageId;
    }

    public ApplicationPackageId PackageId => _packageId;

    public AppId Id => _appId;

    /// <summary>
    /// The text lookups here and below may yield no value. Otherwise substitutes an empty string in
    /// that case.
    /// </summary>
    public string Title => _querist.Title(_packageId, _appId).Otherwise(string.Empty);

    public string VersionNumber => 
        _querist.VersionNumberOfApplication(_packageId, _appId).Otherwise(string.Empty);

    public string Description => _querist.Description(_packageId, _appId).Otherwise(string.Empty);
    public string ApplicationPackageTitle => _querist.TitleOfAppPackage(_packageId).Otherwise(string.Empty);
    public string Icon => _querist.Icon(_packageId, _appId).Otherwise(string.Empty);
    public string HexColor => _querist.Color(_packageId, _appId).Otherwise(string.Empty);
    /// <summary>
    /// These two flags are looked up by app id alone, without the package.
    /// </summary>
    public bool IsPaused => _querist.IsApplicationPaused(_appId);
    public bool IsFavorized => _querist.IsAppFavorized(_appId);
}
