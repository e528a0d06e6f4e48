namespace ElbeRix.Portal.Interfaces
{
    /// <summary>
    /// One step of a plug-in's own migrations; each plug-in's migration interface extends it.
    /// </summary>
    public interface IPluginMigration
    {
        /// <summary>
        /// The portal version the step brings the plug-in to, e.g. "5.10.2.0".
        /// </summary>
        string MigrationVersion { get; }

        void Execute();
    }
}
