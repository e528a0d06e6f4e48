using Client.Glossary;

namespace Client.Core.Storage;

/// <summary>The logos of the organizations, one stream each.</summary>
public interface ILogoStorage
{
    ValueTask<bool> Contains(OrganizationId organizationId);
    ValueTask<Stream> Read(OrganizationId organizationId);
    ValueTask Remove(OrganizationId organizationId);
    ValueTask Clear();
}
