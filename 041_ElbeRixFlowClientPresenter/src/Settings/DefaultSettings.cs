/*
 * Fixed fallback values for every setting, where only the language code comes from the constructor
 * argument.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings
{
    public class DefaultSettings(string deviceLanguageCode) : ISettings
    {
        public string LanguageCode { get; } = deviceLanguageCode;

        public string Suffix => ";";

        public int WedgeListenerMode => 0;

        public bool UserStepExpandedPerDefault => false;

        public bool ReloadApplicationsAutomatically => true;

        public bool KeyboardCompatibility => false;

        public bool KeepAlive => true;

        public bool ErrorVibrate => false;

        /// <summary>
        /// The one virtual member here, so a subclass can change this default while every other
        /// value stays fixed.
        /// </summary>
        public virtual bool CheckpointSound => true;

        public bool DiagnosticEnabled => false;

        public bool ErrorSound => false;

        public bool CameraGpsPosition => true;

        public bool ShowWorkflowAnimations => true;

        public bool AutoFocusInputField => false;

        public bool StaticTextFocusable => true;

        public bool FullscreenMode => false;

        public int NumberOfGridRows => 25;

        public string Theme => "Default";
    }
}
