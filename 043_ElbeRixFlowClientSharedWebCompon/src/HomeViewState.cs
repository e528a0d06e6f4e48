namespace ElbeRix.Flow.Client.SharedWebComponents
{
    /// <summary>
    /// This is the view state for the HomeView page.
    /// Only one state can be displayed at the same time.
    /// </summary>
    public enum HomeViewState
    {
        /// <summary>
        /// Being first, Menu is the default value of this enum.
        /// </summary>
        HomeMenu,
        Offline,
        Preference,
        Environment
    }
}
