/*
 * Describes the settings as a shape that is generic over three slot types, where T1 holds text
 * settings, T2 flags and T3 numbers. ISettings binds the slots to string, bool and int for plain
 * values. ISettings<T> uses one type for every slot, so the same shape can carry, for example, an
 * AdministratorSettings per setting.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Settings
{
    public interface ISettings : ISettings<string, bool, int>;

    /// <summary>
    /// With all three slots set to T, ToEnumerable can produce a sequence of one element type.
    /// </summary>
    public interface ISettings<out T> : ISettings<T, T, T>;

    public interface ISettings<out T1, out T2, out T3>
    {
        T1 LanguageCode { get; }

        T3 WedgeListenerMode { get; }

        T2 UserStepExpandedPerDefault { get; }

        T2 ReloadApplicationsAutomatically { get; }

        T2 KeyboardCompatibility { get; }

        T2 KeepAlive { get; }

        T2 ErrorVibrate { get; }

        T2 CheckpointSound { get; }

        T2 DiagnosticEnabled { get; }

        T2 ErrorSound { get; }

        T2 CameraGpsPosition { get; }

        T2 ShowWorkflowAnimations { get; }

        T2 AutoFocusInputField { get; }

        T2 StaticTextFocusable { get; }

        T2 FullscreenMode { get; }

        T3 NumberOfGridRows { get; }

        T1 Suffix { get; }

        T1 Theme { get; }
    }

    public static class SettingsExtensions
    {
        /// <summary>
        /// Yields the 18 members lazily, each property being read when the enumerator reaches it,
        /// in an order that differs from the declaration order.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this ISettings<T, T, T> settings)
        {
            yield return settings.LanguageCode;
            yield return settings.Suffix;
            yield return settings.KeepAlive;
            yield return settings.ErrorVibrate;
            yield return settings.ErrorSound;
            yield return settings.CheckpointSound;
            yield return settings.DiagnosticEnabled;
            yield return settings.KeyboardCompatibility;
            yield return settings.ShowWorkflowAnimations;
            yield return settings.ReloadApplicationsAutomatically;
            yield return settings.CameraGpsPosition;
            yield return settings.AutoFocusInputField;
            yield return settings.StaticTextFocusable;
            yield return settings.FullscreenMode;
            yield return settings.NumberOfGridRows;
            yield return settings.WedgeListenerMode;
            yield return settings.UserStepExpandedPerDefault;
            yield return settings.Theme;
        }
    }
}
