/*
 * Connects the settings page view to the settings store. Each action writes a value under its key
 * in ISettingsStore, and some then post the current ISettings back to the view through View.Post.
 * Initialize loads the language list and populates the view, showing a busy mask while it runs.
 * Language, barcode suffix, theme and grid-row changes are wrapped in MutexPresenterActionPolicy.
 * The bool toggles and the wedge mode use CreateAction with no policy argument. Clearing local
 * storage goes through a yes/no dialog and then the mutator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Languages;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public class SettingsViewPresenter : PagePresenter<ISettingsView>, ISettingsViewPresenter
{
    private readonly ISettings _settings;
    private readonly ISettingsViewMutator _mutator;
    private readonly ISettingsStore _store;
    private readonly ISettingsKeyCollection _keys;
    private readonly IDialogViewer _dialogViewer;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly ILanguageService _languageService;

    public SettingsViewPresenter(ISettingsViewMutator mutator,
        ISettings settings,
        ISettingsStore store,
        ISettingsKeyCollection keys,
        IDialogViewer dialogViewer,
        ITranslatedStringsResolver translatedStringsResolver,
        ILanguageService languageService,
        IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory) :
        base(uiThreadRunner, presenterActionFactory)
    {
        _mutator = mutator;
        _store = store;
        _keys = keys;
        _settings = settings;
        _dialogViewer = dialogViewer;
        _translatedStringsResolver = translatedStringsResolver;
        _languageService = languageService;

        // The load-mask policy reports busy status through a callback, which posts it to the view
        // via SetBusyness.
        OnInitialize = CreateAction(Initialize, new LoadMaskPresenterActionPolicy(status => View.Post(v => v.SetBusyness(status))));
        OnChangeScannerWedgeMode = CreateAction<int>(ChangeScannerWedgeMode);
        OnChangeLanguageCode = CreateAction<string>(ChangeLanguageCode, new MutexPresenterActionPolicy());
        OnChangeBarcodeSuffix = CreateAction<string>(ChangeBarcodeSuffix, new MutexPresenterActionPolicy());
        OnChangeTheme = CreateAction<string>(ChangeTheme, new MutexPresenterActionPolicy());
        OnChangeNumberOfGridRows = CreateAction<int>(ChangeNumberOfGridRows, new MutexPresenterActionPolicy());
        // The bool toggles write straight to the store and post no UpdateSettings to the view.
        OnChangeAutoReload = CreateAction<bool>(value => _store.PutBool(_keys.AutoReloadKey, value));
        OnChangeKeyboardCompatibility = CreateAction<bool>(value => _store.PutBool(_keys.KeyboardCompatibilityKey, value));
        OnChangeCheckpointSound = CreateAction<bool>(value => _store.PutBool(_keys.CheckpointSoundKey, value));
        OnChangeErrorSound = CreateAction<bool>(value => _store.PutBool(_keys.ErrorSoundKey, value));
        OnDiagnosticEnabledCommand = CreateAction<bool>(value => _store.PutBool(_keys.DiagnosticEnabledKey, value));
        OnChangeErrorVibration = CreateAction<bool>(value => _store.PutBool(_keys.ErrorVibrateKey, value));
        OnChangeWorkflowAnimations = CreateAction<bool>(value => _store.PutBool(_keys.ShowWorkflowAnimationsKey, value));
        OnChangeUserStepExpanded = CreateAction<bool>(value => _store.PutBool(_keys.UserStepExpandedPerDefaultKey, value));
        OnClearFlowScriptLocalStorage = CreateAction(ClearFlowScriptLocalStorage);
    }

    public IPresenterAction OnInitialize { get; }
    public IPresenterAction OnClearFlowScriptLocalStorage { get; }
    public IPresenterAction<string> OnChangeLanguageCode { get; }
    public IPresenterAction<string> OnChangeBarcodeSuffix { get; }
    public IPresenterAction<string> OnChangeTheme { get; }
    public IPresenterAction<int> OnChangeNumberOfGridRows { get; }
    public IPresenterAction<int> OnChangeScannerWedgeMode { get; }
    public IPresenterAction<bool> OnChangeAutoReload { get; }
    public IPresenterAction<bool> OnChangeKeyboardCompatibility { get; }
    public IPresenterAction<bool> OnChangeCheckpointSound { get; }
    public IPresenterAction<bool> OnDiagnosticEnabledCommand { get; }
    public IPresenterAction<bool> OnChangeErrorSound { get; }
    public IPresenterAction<bool> OnChangeErrorVibration { get; }
    public IPresenterAction<bool> OnChangeWorkflowAnimations { get; }
    public IPresenterAction<bool> OnChangeUserStepExpanded { get; }

    /// <summary>
    /// lockedKeys is always empty here. The pre/suffix flag is true only for wedge mode 1. If
    /// fetching languages throws, the message is shown and the view is still initialized with the
    /// system languages.
    /// </summary>
    private async Task Initialize()
    {
        var lockedKeys = new List<string>();
        // The mode is read once, before the await, and both branches use that snapshot.
        var wedgeListenerMode = _settings.WedgeListenerMode;
        var isPreSuffix = wedgeListenerMode == 1;
        try
        {
            var languages = await _languageService.GetLanguages();
            View.Post(v => v.Initialize(lockedKeys, _settings, isPreSuffix, languages));
        }
        catch (Exception ex)
        {
            _dialogViewer.ShowInformationDialog(ex.Message);
            View.Post(v => v.Initialize(lockedKeys, _settings, isPreSuffix, _languageService.GetSystemLanguages()));
        }
    }

    /// <summary>
    /// The flag sent to the view comes from the value just written, not from re-reading _settings:
    /// 1 gives true, and 0 or 2 give false.
    /// </summary>
    private void ChangeScannerWedgeMode(int value)
    {
        _store.PutInt(_keys.WedgeListenerModeKey, value);
        var wedgeListenerMode = value;
        View.Post(v => v.UpdateSettings(_settings, wedgeListenerMode == 1));
    }

    private void ChangeTheme(string value) =>
        PutAndRefresh(() => _store.PutString(_keys.Theme, value));

    private void ChangeBarcodeSuffix(string value) =>
        PutAndRefresh(() => _store.PutString(_keys.SuffixKey, value));

    private void ChangeNumberOfGridRows(int value) =>
        PutAndRefresh(() => _store.PutInt(_keys.NumberOfGridRowsKey, value));

    /// <summary>
    /// The language goes through the language service, not the store. LanguageChanged is posted
    /// only after ChangeLanguage completes, so if it throws, no notification is posted.
    /// </summary>
    private async Task ChangeLanguageCode(string value)
    {
        await _languageService.ChangeLanguage(value);
        View.Post(view => view.LanguageChanged());
    }

    /// <summary>
    /// Only the confirming button runs _mutator.Clear. The other button is given Fun.Nop and does
    /// nothing.
    /// </summary>
    private void ClearFlowScriptLocalStorage()
    {
        var strings = _translatedStringsResolver.Resolve<ISettingsStrings>();
        _dialogViewer.ShowQuestionDialog(strings.LocalStorageText, strings.AreYouSure, true, strings.Yes, strings.No,
            async void () =>
            {
                await _mutator.Clear();
            }, Fun.Nop);
    }

    /// <summary>
    /// put runs before the post, so the UpdateSettings payload is built after the write has been
    /// made. The flag is recomputed from _settings.WedgeListenerMode, with 1 meaning true.
    /// </summary>
    private void PutAndRefresh(Action put)
    {
        put();
        View.Post(v => v.UpdateSettings(_settings, _settings.WedgeListenerMode == 1));
    }
}
