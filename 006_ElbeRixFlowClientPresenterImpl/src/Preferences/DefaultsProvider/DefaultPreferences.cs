/*
 * Supplies fixed starting values for every preference except the language, which the device
 * decides. Each member is virtual, so a subclass can replace single defaults and inherit the rest.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    /// <summary>
    /// The preferences a client starts with, before the user or the server's administrator sets
    /// any; a client overrides the values it wants otherwise.
    /// </summary>
    public class DefaultPreferences : IPreferences
    {
        /// <summary>
        /// The device language is kept exactly as given and is not checked for null or empty.
        /// </summary>
        public DefaultPreferences(string deviceLanguageCode)
        {
            LanguageCode = deviceLanguageCode;
        }

        public virtual string LanguageCode { get; }
        /// <summary>
        /// This semicolon is the same character the settings screen offers as its semicolon
        /// separator.
        /// </summary>
        public virtual string Suffix => ";";
        public virtual bool ReloadMenuAutomatically => true;
        public virtual bool KeyboardCompatibility => false;
        public virtual bool KeepAlive => true;
        public virtual bool ErrorVibrate => true;
        public virtual bool ErrorSound => true;
        public virtual bool CheckpointSound => true;
        public virtual bool CameraGpsPosition => false;
        public virtual bool ShowWorkflowAnimations => true;
        public virtual bool AutoFocusInputField => false;
        public virtual bool StaticTextFocusable => false;
        public virtual bool FullscreenMode => false;
        public virtual bool UserStepExpandedPerDefault => true;
        public virtual bool PerformanceMeasurementMode => false;
        public virtual int NumberOfGridRows => 10;
        /// <summary>
        /// The wedge mode is held as the integer of its enum member, because the store reads
        /// preferences back as ints.
        /// </summary>
        public virtual int WedgeListenerMode => (int)ScannerWedgeListenerMode.None;
        public virtual int ScrollBarSize => 0;
        /// <summary>
        /// Only the number 30 is given here; this type states no unit for it.
        /// </summary>
        public virtual int MachineStepConnectionTimeout => 30;
    }
}
