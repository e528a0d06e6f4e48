/*
 * Drives a SettingsViewPresenter with small in-memory collaborators: a view that records what it
 * is given, a dictionary-backed settings store, a language service, and a runner that calls
 * background work directly. The language service lists the logged-in server's languages and writes
 * the chosen code into the same store under the language key. After initializing the presenter,
 * the test checks the languages and default language that reach the view. It then changes grid
 * rows, auto reload and language, and reads the results back from both the view and the
 * store-backed settings.
 */
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Preferences;
using ElbeRix.Flow.Client.Presenter.Impl.Settings;
using ElbeRix.Flow.Client.Presenter.Languages;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace Presenter.Tests;

/// <summary>
/// The settings screen. 035 has no view model for it, so a recording view stands for it; the
/// language service (in 006 built on Client.Core, not brought in) is the host's part here: it lists
/// the languages the connected server offers and keeps the one chosen.
/// </summary>
public class SettingsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Keeps only the latest values handed over; locked settings and the pre/suffix mode flag are
    /// ignored.
    /// </summary>
    private class SettingsView : ISettingsView
    {
        public IReadOnlyCollection<LanguageModel> Languages { get; private set; }
        public ISettings Settings { get; private set; }
        public bool LanguageWasChanged { get; private set; }

        public void Initialize(IReadOnlyCollection<string> lockedSettings, ISettings settings, bool isModePreSuffix, IReadOnlyCollection<LanguageModel> languages)
        {
            Settings = settings;
            Languages = languages;
        }

        public void SetBusyness(bool isBusy) { }

        public void LanguageChanged() => LanguageWasChanged = true;

        /// <summary>
        /// Each update replaces Settings, so view.Settings always holds the object from the most
        /// recent push.
        /// </summary>
        public void UpdateSettings(ISettings settings, bool isModePreSuffix) => Settings = settings;
    }

    private class MemoryStore : ISettingsStore
    {
        private readonly Dictionary<string, object> _values = new();

        /// <summary>
        /// A missing key gives No; a key stored as another type throws on the cast, for example
        /// PutInt("gridRows", 7) followed by GetString("gridRows").
        /// </summary>
        private IMaybe<T> Get<T>(string key) => _values.TryGetValue(key, out var value) ? ((T)value).ToSome() : Actually.No<T>();

        public IMaybe<string> GetString(string key) => Get<string>(key);
        public void PutString(string key, string value) => _values[key] = value;
        public IMaybe<bool> GetBool(string key) => Get<bool>(key);
        public void PutBool(string key, bool value) => _values[key] = value;
        public IMaybe<IEnumerable<string>> GetStrings(string key) => Get<IEnumerable<string>>(key);
        /// <summary>
        /// ToList takes a snapshot, so later changes to the passed sequence do not show up in the
        /// stored value.
        /// </summary>
        public void PutStrings(string key, IEnumerable<string> strings) => _values[key] = strings.ToList();
        public IMaybe<int> GetInt(string key) => Get<int>(key);
        public void PutInt(string key, int value) => _values[key] = value;
    }

    private class ServerLanguages(LanguageCollection languages, ISettingsStore store, string key) : ILanguageService
    {
        public ValueTask RefreshOrganizationLanguages(global::Client.Glossary.OrganizationId organizationId) => ValueTask.CompletedTask;

        /// <summary>
        /// Maps each code to a model named by the collection, or by the code itself when there is
        /// no name, with the last flag false.
        /// </summary>
        public ValueTask<IReadOnlyCollection<LanguageModel>> GetLanguages() => ValueTask.FromResult<IReadOnlyCollection<LanguageModel>>(
            languages.AllLanguageCodes().Select(code => new LanguageModel(code, languages.NameForLanguageCode(code).Otherwise(code), false)).ToList());

        public IReadOnlyCollection<LanguageModel> GetSystemLanguages() => [new LanguageModel("en", "English", true)];

        public ValueTask ChangeLanguage(string languageCode)
        {
            // Writes to the same store and key that settings reads, which is why
            // settings.LanguageCode reads "de" after the change.
            store.PutString(key, languageCode);
            return ValueTask.CompletedTask;
        }
    }

    private class InlineRunner : IBackgroundTaskRunner
    {
        /// <summary>
        /// Runs the function on the caller's thread and drops the returned task, so nothing
        /// observes its failure.
        /// </summary>
        public void FireAndForget(Func<Task> backgroundFunc) => backgroundFunc();
        public Task RunInBackground(Func<Task> backgroundFunc) => backgroundFunc();
    }

    [Fact]
    public async Task ListsTheServersLanguagesAndKeepsTheChangedSettings()
    {
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        // The same key collection is handed to the settings, the presenter and the language
        // service, so all of them address the same entries.
        var keys = new SettingsKeyCollection("language", "autoReload", "keyboardCompatibility", "keepAlive", "errorVibrate", "errorSound",
            "diagnostic", "checkpointSound", "cameraGps", "animations", "autoFocus", "staticTextFocusable", "fullscreen", "gridRows", "suffix",
            "wedgeMode", "userStepExpanded", "theme");
        var store = new MemoryStore();
        // With an empty store every value comes from the defaults, so the language code starts as
        // "en".
        var settings = new SettingsFromStoreWithDefaults(store, new DefaultSettings("en"), keys);
        var contact = client.State.ReadFlowServerContact().Otherwise(() => null);
        var presenter = new SettingsViewPresenter(new SettingsViewBridge(null), settings, store, keys, client.Device, null,
            new ServerLanguages(new LanguageCollection(contact), store, keys.LanguageKey), client.Device,
            new PresenterActionFactory(new InlineRunner(), client.Device));
        var view = new SettingsView();
        // Enrol comes before OnInitialize so that Initialize reaches this view.
        presenter.Enrol(view);

        await presenter.OnInitialize.ExecuteAsync();
        // The order follows the language codes of the server contact that the login stored.
        Assert.Equal(["en", "de"], view.Languages.Select(l => l.Code));
        Assert.Equal("en", view.Settings.LanguageCode);

        await presenter.OnChangeNumberOfGridRows.ExecuteAsync(7);
        await presenter.OnChangeAutoReload.ExecuteAsync(true);
        await presenter.OnChangeLanguageCode.ExecuteAsync("de");

        Assert.Equal(7, view.Settings.NumberOfGridRows);
        // Read from the settings object, not the view, to show that the value reached the store.
        Assert.True(settings.ReloadApplicationsAutomatically);
        Assert.True(view.LanguageWasChanged);
        Assert.Equal("de", settings.LanguageCode);
    }
}
