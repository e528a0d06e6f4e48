/*
 * Persists Azure and LDAP configuration, per-source sync configs and one schedule row per sync
 * source in four tables of a single ICrudStore, converting between record types and domain
 * objects. Reads go through the From* helpers and single-table writes through the On* helpers. The
 * Azure and LDAP saves open one connection that serves both their config table and the shared
 * schedule table. Each Azure or LDAP read also looks up that source's schedule and falls back to a
 * default record when none is stored. Every save method returns true once its writes finish
 * without throwing.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync
{
    public class CrudAdSyncSource : IAdSyncSource, ITableDeclarant
    {
        public CrudAdSyncSource(ICrudStore store)
        {
            Store = store;
        }

        public ICrudStore Store { get; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<AdAzureConfigRecord>();
            yield return this.Declare<AdLdapConfigRecord>();
            yield return this.Declare<AdSyncConfigRecord>();
            yield return this.Declare<AdSyncScheduleRecord>();
        }

        public ICrudStore Archive { get; }

        /// <summary>
        /// Returns an empty list, so these records declare no archive tables.
        /// </summary>
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        /// <summary>
        /// QuerySingle yields an optional row. Select maps it with the AzureAdSync schedule, and
        /// Otherwise supplies null when no row exists.
        /// </summary>
        public ServerAdAzureConfig GetAdAzureConfigOrNull()
        {
            return FromAdAzureConfig(azureAd =>
                azureAd.QuerySingle().Select(a => a.ToDomain(GetAdSyncSchedule(SharedSyncSource.AzureAdSync))).Otherwise(() => null));
        }

        /// <summary>
        /// Same pattern as the Azure read, but paired with the AdSync schedule.
        /// </summary>
        public ServerAdLdapConfig GetAdLdapConfigOrNull()
        {
            return FromAdLdap(adLdap =>
                adLdap.QuerySingle().Select(a => a.ToDomain(GetAdSyncSchedule(SharedSyncSource.AdSync))).Otherwise(() => null));
        }

        public List<ServerAdSyncConfig> GetConfigs(SharedSyncSource sharedSyncSource)
        {
            return FromAdSyncConfig(adSync =>
                adSync.When(a => a.SyncSource).IsEqualTo(sharedSyncSource).ConvertAll(d => d.ToDomain()));
        }

        /// <summary>
        /// Replaces the Azure table with one row and swaps the AzureAdSync schedule row for one
        /// built from the same config, all on one connection.
        /// </summary>
        public bool SaveAzureConfig(ServerAdAzureConfig config)
        {
            OnAdAzure((adAzure, adSyncSched) =>
                {
                    // Clearing the table first leaves exactly the newly inserted config row.
                    adAzure.DeleteAll();
                    adAzure.Insert(AdAzureConfigRecord.FromDomain(config));

                    // Deleting before inserting keeps one schedule row per source, which
                    // GetAdSyncSchedule's QuerySingle reads.
                    adSyncSched.When(a => a.SyncSource).IsEqualTo(SharedSyncSource.AzureAdSync).Delete();
                    adSyncSched.Insert(AdSyncScheduleRecord.FromServerAdAzureConfig(config));
                });

            return true;
        }

        public bool SaveConfigs(SharedSyncSource sharedSyncSource, IEnumerable<ServerAdSyncConfig> configs)
        {
            OnAdSyncConfig(adSync =>
                {
                    // Only this source's rows are removed, so configs of other sources survive,
                    // and an empty configs sequence leaves this source with none.
                    adSync.When(a => a.SyncSource).IsEqualTo(sharedSyncSource).Delete();
                    adSync.InsertMany(configs.Select(AdSyncConfigRecord.FromDomain));
                });

            return true;
        }

        public bool SaveLdapConfig(ServerAdLdapConfig config)
        {
            OnAdLdap((adLdap, adSyncSched) =>
                {
                    adLdap.DeleteAll();
                    adLdap.Insert(AdLdapConfigRecord.FromDomain(config));

                    // Same delete-then-insert step as the Azure save, applied to the AdSync
                    // schedule row.
                    adSyncSched.When(a => a.SyncSource).IsEqualTo(SharedSyncSource.AdSync).Delete();
                    adSyncSched.Insert(AdSyncScheduleRecord.FromServerAdLdapConfig(config));
                });

            return true;
        }

        /// <summary>
        /// Read-modify-write: the stored or default schedule receives the new time and is passed to
        /// InsertOrReplace. On a first call this saves the default values, with ScheduleSync false
        /// and 00:00, together with the timestamp.
        /// </summary>
        public bool SaveTimestamp(SharedSyncSource sharedSyncSource, string synchronizationTime)
        {
            var config = GetAdSyncSchedule(sharedSyncSource);

            config.LastSynchronization = synchronizationTime;
            OnAdSyncSched(adSync => adSync.InsertOrReplace(config));

            return true;
        }

        /// <summary>
        /// Looks up the schedule row for one source. If none exists, it returns an unsaved default
        /// with scheduling off, time 0:0 and LastSynchronization set to the text "false".
        /// </summary>
        private AdSyncScheduleRecord GetAdSyncSchedule(SharedSyncSource syncSource)
        {
            var syncSchedule = FromAdSyncSchedule(syncs =>
                syncs.When(s => s.SyncSource).IsEqualTo(syncSource).QuerySingle().Otherwise(() => null));

            if (null == syncSchedule)
            {
                syncSchedule = new AdSyncScheduleRecord
                    {
                        ScheduleSync = false,
                        SyncHour = 0,
                        SyncMinute = 0,
                        LastSynchronization = "false",
                        SyncSource = syncSource
                    };
            }

            return syncSchedule;
        }

        /// <summary>
        /// Each From* helper runs a query function against one typed table through Store.From and
        /// returns its result.
        /// </summary>
        private T FromAdAzureConfig<T>(System.Func<CrudTable<AdAzureConfigRecord>, T> func)
        {
            return Store.From(func);
        }

        private T FromAdSyncSchedule<T>(System.Func<CrudTable<AdSyncScheduleRecord>, T> func)
        {
            return Store.From(func);
        }

        private T FromAdLdap<T>(System.Func<CrudTable<AdLdapConfigRecord>, T> func)
        {
            return Store.From(func);
        }

        private T FromAdSyncConfig<T>(System.Func<CrudTable<AdSyncConfigRecord>, T> func)
        {
            return Store.From(func);
        }

        /// <summary>
        /// Opens one connection and hands both tables from it to the action. The using block
        /// disposes the connection on exit, even if the action throws.
        /// </summary>
        private void OnAdAzure(System.Action<CrudTable<AdAzureConfigRecord>, CrudTable<AdSyncScheduleRecord>> action)
        {
            using (var connection = Store.Connect())
            {
                action(connection.Table<AdAzureConfigRecord>(), connection.Table<AdSyncScheduleRecord>());
            }
        }

        private void OnAdLdap(System.Action<CrudTable<AdLdapConfigRecord>, CrudTable<AdSyncScheduleRecord>> action)
        {
            using (var connection = Store.Connect())
            {
                action(connection.Table<AdLdapConfigRecord>(), connection.Table<AdSyncScheduleRecord>());
            }
        }

        /// <summary>
        /// Single-table writes go through Store.On, with no connection opened here.
        /// </summary>
        private void OnAdSyncConfig(System.Action<CrudTable<AdSyncConfigRecord>> action)
        {
            Store.On(action);
        }

        private void OnAdSyncSched(System.Action<CrudTable<AdSyncScheduleRecord>> action)
        {
            Store.On(action);
        }
    }
}
