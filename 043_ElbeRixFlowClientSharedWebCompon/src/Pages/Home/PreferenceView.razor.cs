using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;

/// <summary>
/// Code-behind-Class for PreferenceView.razor
/// </summary>
public partial class PreferenceView : IAsyncDisposable
{
    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private IUserStepExpandedProvider UserStepExpandedProvider { get; set; } = null!;
    
    [Inject] private IGridRowProvider GridRowProvider { get; set; } = null!;
    
    [Inject] private PreferenceViewModel PreferenceViewModel { get; set; } = null!;

    private IJSObjectReference? _deviceModule;
    private IJSObjectReference? _osModule;

    /// <summary>
    /// Callback action, that changes the app language.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Action OnChangeLanguage { get; set; } = null!;

    /// <summary>
    /// Return true, if the model is missing or BUSY.
    /// </summary>
    private bool IsBusy =>
        PreferenceViewModel is null || PreferenceViewModel.IsBusy;

    /// <summary>
    /// Binder for the text field; reading returns the saved preference and writing goes through the
    /// range check before saving.
    /// </summary>
    private int ScrollBarSizeBinder
    {
        get => PreferenceViewModel.Preferences.ScrollBarSize;
        set => SetScrollBarSize(value);
    }

    /// <summary>
    /// Binder for the timeout field; writing goes through the 240 minimum before saving.
    /// </summary>
    private int MachineStepConnectionTimeoutKeyBinder
    {
        get => PreferenceViewModel.Preferences.MachineStepConnectionTimeout;
        set => SetMachineStepConnectionTimeout(value);
    }

    private IEnumerable<string> _languageList = Array.Empty<string>();

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Subscribed here and removed in DisposeAsync so the view model does not keep this
        // component alive after it leaves the page.
        PreferenceViewModel.PropertyChanged += StateChanged;

        // Get the available language codes
        _languageList = PreferenceViewModel.LanguageCollection.AllLanguageCodes();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Falls back to the raw code when no display name is known for it.
    /// </summary>
    private string GetLanguageName(string languageCode) =>
        PreferenceViewModel.LanguageCollection.NameForLanguageCode(languageCode)
            .Otherwise(languageCode);

    /// <summary>
    /// The key is stored before the view model switches language, and the callback runs last so the
    /// app re-renders with the new language.
    /// </summary>
    private void ChangeLanguageCode(string languageCode)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutString("LanguageKey", languageCode);

        // Change the language in the app
        PreferenceViewModel.ChangeLanguageCode(languageCode);

        // Call the callback action to re-render the app with the new language
        OnChangeLanguage?.Invoke();
    }

    private void ChangeNumberOfGridRows(int numberOfRows)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutInt("NumberOfGridRows", numberOfRows);
    }

    private void ChangeSuffix(string suffix)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutString("SuffixKey", suffix);
    }

    private void ChangeMode(int value)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutInt("ScannerWedgeMode", value);
    }
    
    /// <summary>
    /// The switch's new value is ignored and the stored value is the negation of the current
    /// preference, so the view and the preference must agree before the toggle or the saved state
    /// inverts the user's choice.
    /// </summary>
    private void SetAutoLoad()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("AutoLoadWorkflowsKey",
            !PreferenceViewModel.Preferences.ReloadMenuAutomatically);
    }

    private void SetAutoFocusInputField()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("AutoFocusInputField",
            !PreferenceViewModel.Preferences.AutoFocusInputField);
    }

    private void SetKeepAlive()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("KeepAlive",
            !PreferenceViewModel.Preferences.KeepAlive);
    }

    private void SetErrorVibrate()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("ErrorVibrate",
            !PreferenceViewModel.Preferences.ErrorVibrate);
    }

    private void SetErrorSound()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("ErrorSound",
            !PreferenceViewModel.Preferences.ErrorSound);
    }

    private void SetCheckpointSound()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("CheckpointSound",
            !PreferenceViewModel.Preferences.CheckpointSound);
    }

    private void SetShowWorkflowAnimations()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("ShowWorkflowAnimations",
            !PreferenceViewModel.Preferences.ShowWorkflowAnimations);
    }

    /// <summary>
    /// Toggles from the current preference, as with the other switches; the Clear button next to it
    /// resets the remembered per-step states separately through the provider.
    /// </summary>
    private void SetUserStepExpanded()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("UserStepExpandedPerDefault",
            !PreferenceViewModel.Preferences.UserStepExpandedPerDefault);
    }

    /// <summary>
    /// Sizes from 0 to 128 inclusive are stored as given; anything outside that range falls back to
    /// 8 instead of being clamped. Example: 200 is saved as 8, not 128.
    /// </summary>
    private void SetScrollBarSize(int size)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutInt("ScrollBarSizeKey",
            size is >= 0 and <= 128 ? size : 8);
    }

    /// <summary>
    /// Values below 240 are raised to 240, matching the Min="240" on the numeric field, so a typed
    /// or pasted smaller value is still stored as 240. Example: 100 is saved as 240, while 300 is
    /// saved unchanged.
    /// </summary>
    private void SetMachineStepConnectionTimeout(int time)
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutInt("MachineStepConnectionTimeoutKey",
            time >= 240 ? time : 240);
    }

    /// <summary>
    /// Mode 1 is the prefix/suffix option in the scanner select, and only then is the suffix choice
    /// shown.
    /// </summary>
    private bool IsModePreSuffix() => PreferenceViewModel.Preferences.WedgeListenerMode == 1;

    private void SetPerformanceMeasurementMode()
    {
        // Save the changes to the local storage
        PreferenceViewModel.PreferencesStore.PutBool("PerformanceMeasurementModeKey",
            !PreferenceViewModel.Preferences.PerformanceMeasurementMode);
    }
    
    private void ClearNumberOfGridRows()
    {
        // The provider is only cleared if the user confirms; the dialog receives the action as a
        // plain Action and calls it on the positive button.
        var parameters = new DialogParameters { { "PositiveAction", () => GridRowProvider.ClearRowsPerPage() }, { "Message", PreferenceViewModel.Strings.AreYouSure }, { "NegativeText", PreferenceViewModel.Strings.No }, { "PositiveText", PreferenceViewModel.Strings.Yes } };

        DialogService.Show<QuestionDialog>(PreferenceViewModel.Strings.Clear, parameters);
    }

    private void ClearExpandedUserSteps()
    {
        var parameters = new DialogParameters { { "PositiveAction", () => UserStepExpandedProvider.ClearExpandedStates() }, { "Message", PreferenceViewModel.Strings.AreYouSure }, { "PositiveText", PreferenceViewModel.Strings.Yes }, { "NegativeText", PreferenceViewModel.Strings.No } };

        DialogService.Show<QuestionDialog>(PreferenceViewModel.Strings.Clear, parameters);
    }

    /// <summary>
    /// Runs from the view model's PropertyChanged, which may fire off the renderer's context, so
    /// the re-render is marshalled through InvokeAsync. Being async void, an exception here cannot
    /// be awaited by the caller.
    /// </summary>
    private async void StateChanged(object? _, EventArgs __) => await InvokeAsync(StateHasChanged);

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (_deviceModule != null)
        {
            await _deviceModule.DisposeAsync();
            _deviceModule = null;
        }

        if (_osModule != null)
        {
            await _osModule.DisposeAsync();
            _osModule = null;
        }

        // Unsubscribes even when no JS modules were loaded.
        if (PreferenceViewModel is not null)
            PreferenceViewModel.PropertyChanged -= StateChanged;
    }
}
