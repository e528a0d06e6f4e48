/*
 * Declares reading and saving directory-sync settings: config lists per sync source, one LDAP and
 * one Azure config, and the last-sync timestamp.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IAdSyncSource
    {
        List<ServerAdSyncConfig> GetConfigs(SharedSyncSource sharedSyncSource);

        bool SaveConfigs(SharedSyncSource sharedSyncSource, IEnumerable<ServerAdSyncConfig> configs);

        ServerAdLdapConfig GetAdLdapConfigOrNull();

        bool SaveLdapConfig(ServerAdLdapConfig config);

        ServerAdAzureConfig GetAdAzureConfigOrNull();

        bool SaveAzureConfig(ServerAdAzureConfig config);

        /// <summary>
        /// CrudAdSyncSource stores this timestamp as plain text in the source's schedule row.
        /// </summary>
        bool SaveTimestamp(SharedSyncSource sharedSyncSource, string synchronizationTime);
    }
}
