using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    /// <summary>
    /// Runs a plug-in's migrations from its installed version up to its current one.
    /// </summary>
    public interface IMigrationService
    {
        void Execute(string version, string currentVersion, IEnumerable<IPluginMigration> migrations);
    }
}
