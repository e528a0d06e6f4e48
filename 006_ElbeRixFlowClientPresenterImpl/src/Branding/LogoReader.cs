/*
 * Gives read access to stored logos alongside a read-only load manager, so a logo counts as
 * available only when no download for that organization is running and storage holds it.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using System.Threading.Tasks;
using System.IO;
using Client.Core;
using Client.Glossary;
using Client.Core.Storage;

namespace ElbeRix.Flow.Client.Presenter.Impl.Branding;

public sealed class LogoReader : ILogoReader
{
    private readonly ILogoStorage _storage;
    private readonly IReadOnlyLoadManager<OrganizationId> _loadManager;

    public LogoReader(ILogoStorage storage, IReadOnlyLoadManager<OrganizationId> loadManager)
    {
        _storage = storage;
        _loadManager = loadManager;
    }

    public bool IsLoading(OrganizationId organizationId)
    {
        return _loadManager.IsDownloading(organizationId);
    }

    public async ValueTask<bool> IsAvailable(OrganizationId organizationId)
    {
        var isAvailable = !_loadManager.IsDownloading(organizationId);

        // Storage is not queried while a download is in progress.
        if (isAvailable)
            isAvailable = await _storage.Contains(organizationId);

        return isAvailable;
    }

    public ValueTask<Stream> Open(OrganizationId organizationId)
    {
        // Open checks neither download state nor presence itself.
        return _storage.Read(organizationId);
    }
}
