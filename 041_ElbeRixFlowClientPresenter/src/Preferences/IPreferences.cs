/*
 * Declares every user preference once, generic over its text, flag and number types; IPreferences
 * fixes these to string, bool and int, and IPreferences<T> gives all nineteen the same T.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    /// <summary>
    /// The type parameters are covariant, but variance works only for reference types:
    /// IPreferences&lt;string&gt; converts to IPreferences&lt;object&gt;, while IPreferences does
    /// not convert to IPreferences&lt;object, object, object&gt;.
    /// </summary>
    public interface IPreferences<out TString, out TBool, out TInt>
    {
        TString LanguageCode { get; }
        TString Suffix { get; }

        TBool ReloadMenuAutomatically { get; }
        TBool KeyboardCompatibility { get; }
        TBool KeepAlive { get; }
        TBool ErrorVibrate { get; }
        TBool ErrorSound { get; }
        TBool CheckpointSound { get; }
        TBool CameraGpsPosition { get; }
        TBool ShowWorkflowAnimations { get; }
        TBool AutoFocusInputField { get; }
        TBool StaticTextFocusable { get; }
        TBool FullscreenMode { get; }
        TBool UserStepExpandedPerDefault { get; }
        TBool PerformanceMeasurementMode { get; }

        TInt NumberOfGridRows { get; }
        TInt WedgeListenerMode { get; }
        TInt ScrollBarSize { get; }
        TInt MachineStepConnectionTimeout { get; }
    }
}

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    /// <summary>
    /// Preferences with their plain value types.
    /// </summary>
    public interface IPreferences : IPreferences<string, bool, int>;

    /// <summary>
    /// One type for every preference.
    /// </summary>
    public interface IPreferences<out T> : IPreferences<T, T, T>;
}
