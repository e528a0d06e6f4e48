/*
 * Presents application packages for the home view as thin handles. Each package holds only its id
 * and the shared querist, and resolves title, icon, colour and application count through the
 * querist on every read. The collection wraps each id the querist lists in a new handle.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public class ApplicationPackage
{
    private readonly IHomeViewQuerist _querist;
    private readonly ApplicationPackageId _applicationPackageId;
        
    public ApplicationPackage(IHomeViewQuerist querist, ApplicationPackageId applicationPackageId)
    {
        _querist = querist;
        _applicationPackageId = applicationPackageId;
    }

    public ApplicationPackageId Id => _applicationPackageId;

    public string Title => _querist.TitleOfApplicationPackage(_applicationPackageId);

    public string Icon => _querist.IconOfApplicationPackage(_applicationPackageId);
        
    public string HexColor => _querist.ThemeColorOfApplicationPackage(_applicationPackageId);
        
    public int NumberOfApplications => _querist.NumberOfApplications(_applicationPackageId);
}

public class ApplicationPackageCollection
{
    private readonly IHomeViewQuerist _querist;
        
    public ApplicationPackageCollection(IHomeViewQuerist querist)
    {
        _querist = querist;
    }

    /// <summary>
    /// Select is deferred. Each enumeration re-reads the querist's id list and creates fresh
    /// ApplicationPackage objects, which use default reference equality.
    /// </summary>
    public IEnumerable<ApplicationPackage> ApplicationPackages
        => _querist.ApplicationPackageIds.Select(packageId => new ApplicationPackage(_querist, packageId));
}
