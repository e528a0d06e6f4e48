/*
 * Manages the client's UI language. It builds a language list from the built-in system set plus
 * the organization's languages, saves the chosen code in settings and pushes matching translations
 * to the UI thread. Languages are fetched with the in-memory login result when one exists,
 * otherwise with the resolved session. Both refresh and explicit change go through one shared step
 * that falls back to "en" for codes not in the list. Refresh logs any error instead of throwing
 * it.
 */
using Client.Core;
using Client.Core.Languages;
using Client.Core.Login;
using Client.Core.Network;
using Client.Core.Storage;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Impl.Settings;
using ElbeRix.Flow.Client.Presenter.Languages;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework;
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Impl.Languages;

public class LanguageService : Presenter.Languages.ILanguageService
{
    private readonly IOrganizationLanguageService _organizationLanguageService;
    private readonly ILanguageStorage _languageStorage;
    private readonly ISessionResolver _sessionResolver;
    private readonly ILoginStateMemoryReader _loginStateMemoryReader;
    private readonly IExceptionCaughtLogger _caughtLogger;
    private readonly ISettings _settings;
    private readonly ISettingsStore _settingsStore;
    private readonly ISettingsKeyCollection _settingsKeyCollection;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly ICancellationStateQuerist _cancellationStateQuerist;
    private readonly IUIThreadRunner _uiThreadRunner;

    public LanguageService(IOrganizationLanguageService organizationLanguageService, ILanguageStorage languageStorage,
        ISessionResolver sessionResolver, ILoginStateMemoryReader loginStateMemoryReader,
        IExceptionCaughtLogger caughtLogger, ISettings settings, ISettingsStore settingsStore,
        ISettingsKeyCollection settingsKeyCollection, ITranslatedStringsResolver translatedStringsResolver,
        ICancellationStateQuerist cancellationStateQuerist, IUIThreadRunner uiThreadRunner)
    {
        _organizationLanguageService = organizationLanguageService;
        _languageStorage = languageStorage;
        _sessionResolver = sessionResolver;
        _loginStateMemoryReader = loginStateMemoryReader;
        _caughtLogger = caughtLogger;
        _settings = settings;
        _settingsStore = settingsStore;
        _settingsKeyCollection = settingsKeyCollection;
        _translatedStringsResolver = translatedStringsResolver;
        _cancellationStateQuerist = cancellationStateQuerist;
        _uiThreadRunner = uiThreadRunner;
    }

    public async ValueTask RefreshOrganizationLanguages(OrganizationId organizationId)
    {
        try
        {
            // Storage is cleared before the fetch below, which is handed this same storage object,
            // so the order of these two calls matters.
            await _languageStorage.Clear();
            // The saved code is read before fetching and then re-applied against the new list. If
            // the new organization lacks it, the shared step falls back to "en".
            var languageCode = _settings.LanguageCode;
            var languages = await FetchLanguages(organizationId, _cancellationStateQuerist.GetToken());

            await ChangeLanguageInternal(languageCode, languages);
        }
        catch (Exception ex)
        {
            // Failures, including a missing login and session, are logged and swallowed, so
            // callers of refresh never see an exception.
            _caughtLogger.Caught(ex);
        }
    }

    public async ValueTask<IReadOnlyCollection<LanguageModel>> GetLanguages()
    {
        var resolveResult = await _sessionResolver.GetSession();
        if (!resolveResult.TryGetSuccess(out var session))
            throw new ProgrammerSanityException("Failed to resolve session");

        // Sorting on the negated flag puts system languages first, because false sorts before
        // true. Names are then alphabetical within each group, so a system "German" precedes an
        // organization "Albanian".
        return (await FetchLanguages(session.CustomerEnvironment.Organization, _cancellationStateQuerist.GetToken()))
            .OrderBy(x => !x.SystemLanguage)
            .ThenBy(x => x.Name)
            .ToList();
    }

    public IReadOnlyCollection<LanguageModel> GetSystemLanguages()
    {
        return SystemLanguageCollection.SystemLanguages
            .OrderBy(l => l.Name)
            .ToList();
    }

    public async ValueTask ChangeLanguage(string languageCode)
    {
        // Unlike refresh, this path throws when no session resolves, because GetLanguages raises
        // ProgrammerSanityException.
        var languages = await GetLanguages();

        await ChangeLanguageInternal(languageCode, languages);
    }

    private async ValueTask ChangeLanguageInternal(string languageCode, IReadOnlyCollection<LanguageModel> languages)
    {
        // The match is exact, so "EN" or "en-US" is not treated as "en" unless listed that way.
        // Any unlisted code, including null, becomes "en".
        if (!IsValidLanguageCode(languages, languageCode))
            languageCode = "en";

        // The store is written only on change, but the translation below is reapplied either way.
        if (_settings.LanguageCode != languageCode)
            _settingsStore.PutString(_settingsKeyCollection.LanguageKey, languageCode);

        // The swap runs on the UI thread. The code first goes through
        // GetValidLanguageCodeForTranslations, so the translation code may differ from the stored
        // one.
        await _uiThreadRunner.RunOnUiThread(() =>
            _translatedStringsResolver.SetNewTranslation(
                new Translations(SystemLanguageCollection.GetValidLanguageCodeForTranslations(languageCode))));
    }

    private async ValueTask<List<LanguageModel>> FetchLanguages(OrganizationId organizationId,
        CancellationToken cancellationToken)
    {
        // The in-memory login result is used first, and the session is resolved only when it is
        // absent.
        var loginResult = _loginStateMemoryReader.TryGetLoginResult(out var result);
        if (loginResult)
        {
            var languages = await _organizationLanguageService.GetLanguages(
                result.TokenState.Installation,
                result.TokenState.AccessToken,
                organizationId,
                _languageStorage,
                cancellationToken);

            return AddSystemLanguages(languages);
        }

        var resolveResult = await _sessionResolver.GetSession();
        // With neither a login result nor a session there are no tokens to fetch with, so this
        // throws.
        if (!resolveResult.TryGetSuccess(out var session))
            throw new ProgrammerSanityException("Failed to fetch languages: Not logged in.");

        var sessionLanguages = await _organizationLanguageService.GetLanguages(
            session.TokenState.Installation,
            session.TokenState.AccessToken,
            organizationId,
            _languageStorage,
            cancellationToken);

        return AddSystemLanguages(sessionLanguages);
    }

    private static bool IsValidLanguageCode(IReadOnlyCollection<LanguageModel> languages, string languageCode)
    {
        return languages.Select(l => l.Code).Contains(languageCode);
    }

    private static List<LanguageModel> AddSystemLanguages(List<Language> languages)
    {
        // Each organization language becomes a model flagged as non-system.
        var systemLanguages = languages
            .Select(l => new LanguageModel(l.Code, l.Name, false));

        // System languages come first, so DistinctBy keeps the built-in entry when an organization
        // language shares its code. For example, an organization "en" is dropped in favour of the
        // system "en".
        return SystemLanguageCollection.SystemLanguages
                .Concat(systemLanguages)
                .DistinctBy(l => l.Code)
                .ToList();
    }
}
