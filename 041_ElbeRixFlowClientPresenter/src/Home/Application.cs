/*
 * Wraps one application id and a package-content query source. Every property except Id and
 * ApplicationPackageTitle, which is always an empty string, is fetched from the source on each
 * read. Values therefore follow the source's current state rather than a snapshot taken at
 * construction.
 */
using ElbeRix.Flow.Client.Presenter.Home.Package;
using Client.Glossary;


namespace ElbeRix.Flow.Client.Presenter.Home;

public class Application : IApplication
{
    private readonly IApplicationPackageContentQuerist _source;
    private readonly AppId _applicationId;

    public Application(IApplicationPackageContentQuerist source, AppId applicationId)
    {
        _source = source;
        _applicationId = applicationId;
    }

    /// <summary>
    /// The package is not stored. It is whatever the source reports as current at the moment of
    /// reading, so two reads can return different packages.
    /// </summary>
    public ApplicationPackageId PackageId => _source.CurrentPackage();

    public AppId Id => _applicationId;

    public string Title => _source.TitleOfApplication(_applicationId);

    public string Description => _source.DescriptionOfApplication(_applicationId);

    public string VersionNumber => _source.VersionNumberOfApplication(_applicationId);
    
    public string ApplicationPackageTitle => string.Empty;

    public string Icon => _source.IconOfApplication(_applicationId);

    public string HexColor => _source.HexColorOfApplication(_applicationId);

    public bool IsPaused => _source.IsApplicationPaused(_applicationId);

    public bool IsFavorized => _source.IsAppFavorized(_applicationId);

    public bool HasErrors => _source.HasErrors(_applicationId);

    public AppArchitectureType ArchitectureType
        => _source.GetAppArchitectureType(_applicationId);

}
