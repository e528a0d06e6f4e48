/*
 * Holds constant strings used as keys, most of them named as preference keys. Reading and writing
 * code shares one spelling through these constants. Changing a value changes the key under which
 * existing entries are looked up.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Helpers;

public static class Keys
{
    public const string ShowWorkflowAnimationsKey = "ShowWorkflowAnimations";
    public const string AutoFocusInputFieldKey = "AutoFocusInputField";
    /// <summary>
    /// The value differs from the constant's name. Lookups use the value, so renaming the constant
    /// keeps old entries reachable, but editing the string does not.
    /// </summary>
    public const string StaticTextFocusableKey = "TestTextFocusable";
    /// <summary>
    /// This is the only value that starts in lowercase. Keys are plain strings, so the casing must
    /// stay exactly as written.
    /// </summary>
    public const string FullscreenModePrefKey = "fullscreenMode";
    public const string AutoLoadWorkflowsPrefKey = "AutoLoadWorkflowsKey";
    public const string LanguagePrefKey = "LanguageKey";
    public const string KeyboardCompatibility = "KeyboardCompatibility";
    public const string KeepAlive = "KeepAlive";
    public const string ErrorVibrate = "ErrorVibrate";
    public const string ErrorSound = "ErrorSound";
    public const string CheckpointSound = "CheckpointSound";
    /// <summary>
    /// The stored value capitalizes GPS while the constant name does not.
    /// </summary>
    public const string GpsPosition = "GPSPosition";
    public const string NumberOfGridRowsKey = "NumberOfGridRows";
    public const string ScannerWedgeModeKey = "ScannerWedgeMode";
    public const string UserStepExpandedPerDefaultKey = "UserStepExpandedPerDefault";
    public const string ScrollBarSizeKey = "ScrollBarSizeKey";
    public const string MachineStepConnectionTimeoutKey = "MachineStepConnectionTimeoutKey";
    public const string SuffixKey = "SuffixKey";
    public const string PerformanceMeasurementMode = "PerformanceMeasurementModeKey";
}
