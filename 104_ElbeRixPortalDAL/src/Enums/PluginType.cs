namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// Type of plugin.
    /// </summary>
    public enum PluginType
    {
        /// <summary>
        /// Both front and back end
        /// </summary>
        Both,
        /// <summary>
        /// Back end plugin
        /// </summary>
        BackEnd,
        /// <summary>
        /// Front end plugin
        /// </summary>
        FrontEnd,
        // a library other plug-ins use, which the plug-in list leaves out
        PluginLibrary,
        // the kinds the 6.3.0.4 migration gives the edit and filter plug-ins it copies
        Edit,
        Filter
    }
}
