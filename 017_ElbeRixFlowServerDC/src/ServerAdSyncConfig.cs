/*
 * Describes how one directory group is synchronised into a role. It holds the target group and
 * role path, a transformation script, whether disabled users are left out, the sync options and
 * the source to read from. The parameterless constructor leaves every property at its default, for
 * callers that fill it by initializer. ToServer and ToShared copy the six properties one to one
 * between this class and SharedAdSyncConfig, with no validation in either direction.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerAdSyncConfig
    {
        #region Constructors	
        
        public ServerAdSyncConfig()
        {
        }

        /// <summary>
        /// Convenience ctor
        /// </summary>
        /// <param name="group">The target role</param>
        /// <param name="rolePath">The path to the role</param>
        /// <param name="script">Transformation script</param>
        /// <param name="excludeDisabledUsers">Exclude disabled users</param>
        /// <param name="adSyncOptions">Synchronization options</param>
        /// <param name="sharedSyncSource">STEWARD only. Determines the AD source</param>
        public ServerAdSyncConfig(
            string group, 
            string rolePath, 
            string script, 
            bool excludeDisabledUsers, 
            SharedAdSyncOptions adSyncOptions,
            SharedSyncSource sharedSyncSource)
        {
            Group = group;
            RolePath = rolePath;
            Script = script;
            ExcludeDisabledUsers = excludeDisabledUsers;
            AdSyncOptions = adSyncOptions;
            SharedSyncSource = sharedSyncSource;
        }
        #endregion Constructors	

        #region Public Properties

        public string Group { get; set; }

        public string RolePath { get; set; }

        public string Script { get; set; }

        public bool ExcludeDisabledUsers { get; set; }

        public SharedAdSyncOptions AdSyncOptions { get; set; }

        public SharedSyncSource SharedSyncSource { get; set; }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Converts a SharedAdSyncConfig to a ServerAdSyncConfig
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static ServerAdSyncConfig ToServer(SharedAdSyncConfig config)
        {
            // A null config throws NullReferenceException here, and no field is checked or given a
            // default.
            return new ServerAdSyncConfig(config.Group, config.RolePath, config.Script, config.ExcludeDisabledUsers, config.AdSyncOptions, config.SharedSyncSource);
        }

        /// <summary>
        /// Converts this object to a SharedAdSyncConfig
        /// </summary>
        /// <returns></returns>
        public SharedAdSyncConfig ToShared()
        {
            return new SharedAdSyncConfig()
            {
                Group = this.Group,
                RolePath = this.RolePath,
                Script = this.Script,
                ExcludeDisabledUsers = this.ExcludeDisabledUsers,
                AdSyncOptions = this.AdSyncOptions,
                SharedSyncSource = this.SharedSyncSource
            };
        }

        public override string ToString()
        {
            // Joins Group and RolePath with a comma: "Sales" and "Roles/Sales" give
            // "Sales,Roles/Sales". A null part becomes an empty string, so two nulls give ",".
            return this.Group + "," + this.RolePath;
        }
        #endregion Methods
    }
}
