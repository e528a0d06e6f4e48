/*
 * Wraps an organization id with lookups for its name and logo. OrganizationLogoSource forwards
 * every logo query to an ILogoReader keyed by its own id. None pairs a reader that never reports a
 * logo with a default id, so callers can ask for a logo without null checks.
 */
using Client.Glossary;

using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Presenter.Org;

public sealed class OrganizationLogoSource
{
    private readonly ILogoReader _reader;

    public static OrganizationLogoSource None { get; } = new(NullLogoReader.Instance, default);

    public OrganizationLogoSource(ILogoReader reader, OrganizationId id)
    {
        _reader = reader;

        Id = id;
    }

    public OrganizationId Id { get; }

    public bool IsLoading => _reader.IsLoading(Id);

    public ValueTask<bool> IsAvailable() => _reader.IsAvailable(Id);

    public ValueTask<Stream> Open() =>
        _reader.Open(Id);

    /// <summary>
    /// Opens only after IsAvailable returns true and otherwise returns an empty maybe, so the null
    /// reader's throwing Open is never reached through this path.
    /// </summary>
    public async ValueTask<IMaybe<Stream>> TryOpen() =>
        await IsAvailable()
            ? Actually.Yes(await Open())
            : Actually.No<Stream>();

    private sealed class NullLogoReader : ILogoReader
    {
        public static NullLogoReader Instance { get; } = new();

        public bool IsLoading(OrganizationId organizationId) => false;

        public ValueTask<bool> IsAvailable(OrganizationId organizationId) => ValueTask.FromResult(false);

        public ValueTask<Stream> Open(OrganizationId organizationId) =>
            throw new InvalidOperationException("No logo is available.");
    }
}

public class Organization(IOrganizationViewQuerist source, OrganizationId organizationId)
{
    public OrganizationId Id { get; } = organizationId;

    public string Name => source.NameOfOrganization(Id);

    public OrganizationLogoSource GetLogo() => source.GetLogo(Id);
}
