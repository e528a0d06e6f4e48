/*
 * Defines the settings shape once, generic over its string, bool and int member types and
 * covariant in each. ISettings fixes those types to string, bool and int, while other
 * instantiations reuse the same member names. It also lists the scanner wedge listener modes with
 * explicit values 0, 1 and 2.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettings : ISettings<string, bool, int> {}

public interface ISettings<out TString, out TBool, out TInt>
{
    TString LanguageCode { get; }
    TString Suffix { get; }
    TBool ReloadApplicationsAutomatically { get; }
    TBool KeyboardCompatibility { get; }
    TBool KeepAlive { get; }
    TBool ErrorVibrate { get; }
    TBool ErrorSound { get; }
    TBool CheckpointSound { get; }
    TBool DiagnosticEnabled { get; }
    TBool CameraGpsPosition { get; }
    TBool ShowWorkflowAnimations { get; }
    TBool AutoFocusInputField { get; }
    TBool StaticTextFocusable { get; }
    TBool FullscreenMode { get; }
    TInt NumberOfGridRows { get; }
    TInt WedgeListenerMode { get; }
    TString Theme { get; }
    TBool UserStepExpandedPerDefault { get; }
}

public enum ScannerWedgeListenerMode
{
    None = 0,
    PreSuffix = 1,
    Enter = 2,
}
