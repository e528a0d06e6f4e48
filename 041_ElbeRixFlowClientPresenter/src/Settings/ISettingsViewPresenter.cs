/*
 * The settings page presenter offers one action per editable setting, plus one action to
 * initialize the page and one to clear FlowScript local storage. The type argument of each action
 * is the new value coming from the view: a string, an int or a bool.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsViewPresenter : IPagePresenter<ISettingsView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnClearFlowScriptLocalStorage { get; }
    IPresenterAction<string> OnChangeLanguageCode { get; }
    IPresenterAction<string> OnChangeBarcodeSuffix { get; }
    IPresenterAction<string> OnChangeTheme { get; }
    IPresenterAction<int> OnChangeNumberOfGridRows { get; }
    IPresenterAction<int> OnChangeScannerWedgeMode { get; }
    IPresenterAction<bool> OnChangeAutoReload { get; }
    IPresenterAction<bool> OnChangeKeyboardCompatibility { get; }
    IPresenterAction<bool> OnChangeCheckpointSound { get; }
    /// <summary>
    /// A plain bool toggle, like the other settings despite its different name.
    /// </summary>
    IPresenterAction<bool> OnDiagnosticEnabledCommand { get; }
    IPresenterAction<bool> OnChangeErrorSound { get; }
    IPresenterAction<bool> OnChangeErrorVibration { get; }
    IPresenterAction<bool> OnChangeWorkflowAnimations { get; }
    IPresenterAction<bool> OnChangeUserStepExpanded { get; }
}
