/*
 * Models favourite entries on the home view. A FavoriteApp record identifies one entry by package,
 * app and architecture, and is wrapped as a FavoriteApplication or, for inbox entries, as a
 * FavoriteInbox. Both wrappers hold only the record and a shared querist and look up display data
 * on each read. Equality and hash code depend on the record alone, so two wrappers for the same
 * favourite compare equal even when built with different querists. FavorizedAppsCollection reads
 * the querist's favourite list and either drops inbox entries or turns every entry into one side
 * of an Either.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

/// <summary>
/// Record equality compares all three fields. The same app with a different architecture type
/// therefore counts as a different favourite.
/// </summary>
public record FavoriteApp(ApplicationPackageId PackageId, AppId AppId, AppArchitectureType ArchitectureType);

public class FavoriteApplication : IApplication
{
    private readonly IHomeViewQuerist _source;
    private readonly FavoriteApp _favoriteApp;
        
    public FavoriteApplication(IHomeViewQuerist source, FavoriteApp favoriteApp)
    {
        _source = source;
        _favoriteApp = favoriteApp;
    }

    public ApplicationPackageId PackageId => _favoriteApp.PackageId;

    public AppId Id => _favoriteApp.AppId;
    public FavoriteApp FavApp => _favoriteApp;
    public string Title => _source.TitleOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);

    public string VersionNumber => 
        _source.VersionNumberOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);

    public string Description => _source.DescriptionOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public string ApplicationPackageTitle => _source.TitleOfApplicationPackage(_favoriteApp.PackageId);
    public string Icon => _source.IconOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public string HexColor => _source.HexColorOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public bool IsPaused => _source.IsApplicationPaused(_favoriteApp.PackageId, _favoriteApp.AppId);
    /// <summary>
    /// Always true, with no query made. The collection builds these only from the querist's
    /// favourite list.
    /// </summary>
    public bool IsFavorized => true;

    /// <summary>
    /// Unlike the other lookups, this one is keyed by app id alone. The value returned comes from
    /// the querist, not from the record's own ArchitectureType field.
    /// </summary>
    public AppArchitectureType ArchitectureType => 
        _source.GetAppArchitectureType(_favoriteApp.AppId);

    public bool HasErrors => 
        _source.HasError(_favoriteApp.PackageId, _favoriteApp.AppId);

    public override bool Equals(object? obj)
        => obj is FavoriteApplication fApp && fApp._favoriteApp.Equals(_favoriteApp);

    public override int GetHashCode()
        => _favoriteApp.GetHashCode();
}

public class FavoriteInbox
{
    private readonly IHomeViewQuerist _source;
    private readonly FavoriteApp _favoriteApp;
        
    public FavoriteInbox(IHomeViewQuerist source, FavoriteApp favoriteApp)
    {
        _source = source;
        _favoriteApp = favoriteApp;
    }
    public ApplicationPackageId PackageId => _favoriteApp.PackageId;
    public AppId Id => _favoriteApp.AppId;
    public FavoriteApp FavApp => _favoriteApp;
    public string Title => _source.TitleOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public string Description => _source.DescriptionOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public string Icon => _source.IconOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public string HexColor => _source.HexColorOfApplication(_favoriteApp.PackageId, _favoriteApp.AppId);
    public bool HasErrors => _source.HasError(_favoriteApp.PackageId, _favoriteApp.AppId);
    /// <summary>
    /// This flag and the two members below are keyed by the whole FavoriteApp record rather than by
    /// package and app id.
    /// </summary>
    public bool FailedDuringTaskGeneration =>
        _source.HasFavoriteInboxTaskGenerationErrors(_favoriteApp);

    public int NbrOfInboxItems => _source.GetFavoriteInboxNoOfTasks(_favoriteApp);
    public bool IsLoading => _source.IsFavoriteInboxLoading(_favoriteApp);

    public override bool Equals(object? obj)
        => obj is FavoriteInbox fInbox && fInbox.FavApp.Equals(_favoriteApp);

    public override int GetHashCode()
        => _favoriteApp.GetHashCode();
}

public class FavorizedAppsCollection
{
    private readonly IHomeViewQuerist _querist;
    
    public FavorizedAppsCollection(IHomeViewQuerist querist)
    {
        _querist = querist;
    }

    /// <summary>
    /// Keeps only non-inbox favourites, in the querist's order. Evaluation is deferred, so each
    /// enumeration re-queries and builds new wrappers.
    /// </summary>
    public 
        IEnumerable<FavoriteApplication> Applications
        => _querist.FavoriteApps
            .Where(favoriteApp => !favoriteApp.IsInboxApp)
            .Select(x => new FavoriteApplication(_querist, x.FavoriteApp));

    /// <summary>
    /// Inbox entries become a FavoriteInbox and all others a FavoriteApplication. The result has
    /// one element per favourite, in the querist's order.
    /// </summary>
    public 
        IEnumerable<Either<FavoriteApplication, FavoriteInbox>> ApplicationsAndInboxes
        => _querist.FavoriteApps
            .Select(favoriteApp => favoriteApp.IsInboxApp
                ? new Either<FavoriteApplication, FavoriteInbox>
                    (new FavoriteInbox(_querist, favoriteApp.FavoriteApp))
                : new Either<FavoriteApplication, FavoriteInbox>
                    (new FavoriteApplication(_querist, favoriteApp.FavoriteApp)));
}
