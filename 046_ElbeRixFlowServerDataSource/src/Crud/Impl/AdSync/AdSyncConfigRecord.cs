/*
 * Converts one group-to-role synchronisation rule between a DBAdSyncConfig row and a
 * ServerAdSyncConfig object, field by field.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync
{
    [Table("DBAdSyncConfig")]
    public class AdSyncConfigRecord
    {
        /// <summary>
        /// Group, RolePath and SyncSource together form the primary key, so the same group and role
        /// path can appear once for each sync source.
        /// </summary>
        [PrimaryKey] public string Group { get; set; }

        [PrimaryKey] public string RolePath { get; set; }

        public string Script { get; set; }

        public bool ExcludeDisabledUsers { get; set; }

        public SharedAdSyncOptions AdSyncOptions { get; set; }

        /// <summary>
        /// This column is filled from the domain object's SharedSyncSource property in FromDomain.
        /// </summary>
        [PrimaryKey] public SharedSyncSource SyncSource { get; set; }

        public ServerAdSyncConfig ToDomain()
        {
            return new ServerAdSyncConfig(Group, RolePath, Script, ExcludeDisabledUsers, AdSyncOptions, SyncSource);
        }

        public static AdSyncConfigRecord FromDomain(ServerAdSyncConfig config)
        {
            return new AdSyncConfigRecord
            {
                Group = config.Group,
                RolePath = config.RolePath,
                Script = config.Script,
                ExcludeDisabledUsers = config.ExcludeDisabledUsers,
                AdSyncOptions = config.AdSyncOptions,
                SyncSource = config.SharedSyncSource
            };
        }
    }
}
