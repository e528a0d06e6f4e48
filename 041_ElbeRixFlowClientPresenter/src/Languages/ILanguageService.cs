/*
 * Language operations: refresh an organization's languages, list the available and system
 * languages, and change the language by a code string.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Languages;

public interface ILanguageService
{
    ValueTask RefreshOrganizationLanguages(OrganizationId organizationId);
    ValueTask<IReadOnlyCollection<LanguageModel>> GetLanguages();
    IReadOnlyCollection<LanguageModel> GetSystemLanguages();
    ValueTask ChangeLanguage(string languageCode);
}
