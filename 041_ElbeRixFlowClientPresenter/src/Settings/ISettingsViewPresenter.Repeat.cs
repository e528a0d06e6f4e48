/*
 * Presenter actions for the settings view, typed by the value the view sends: strings for
 * language, barcode suffix and theme, ints for grid rows and wedge mode, and bools for toggles.
 * There are also initialize and clear FlowScript local storage actions.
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

    /// <summary>
    /// Takes the mode as an int, in line with ScannerWedgeListenerMode's values: 0 None, 1
    /// PreSuffix, 2 Enter.
    /// </summary>
    IPresenterAction<int> OnChangeScannerWedgeMode { get; }

    IPresenterAction<bool> OnChangeAutoReload { get; }

    IPresenterAction<bool> OnChangeKeyboardCompatibility { get; }

    IPresenterAction<bool> OnChangeCheckpointSound { get; }

    /// <summary>
    /// Named as a command, unlike the OnChange actions around it, but typed the same way.
    /// </summary>
    IPresenterAction<bool> OnDiagnosticEnabledCommand { get; }

    IPresenterAction<bool> OnChangeErrorSound { get; }

    IPresenterAction<bool> OnChangeErrorVibration { get; }

    IPresenterAction<bool> OnChangeWorkflowAnimations { get; }

    IPresenterAction<bool> OnChangeUserStepExpanded { get; }
}
