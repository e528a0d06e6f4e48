using Client.Core.Authentication;
using Client.Glossary;

namespace Client.Core.Languages;

/// <summary>A language an organization offers, by its code and display name.</summary>
public sealed record Language(string Code, string Name);

/// <summary>The languages last fetched for an organization.</summary>
public interface ILanguageStorage
{
    ValueTask Clear();
}

public interface IOrganizationLanguageService
{
    Task<List<Language>> GetLanguages(Installation installation, AccessToken accessToken, OrganizationId organizationId, ILanguageStorage storage, CancellationToken cancellationToken);
}
