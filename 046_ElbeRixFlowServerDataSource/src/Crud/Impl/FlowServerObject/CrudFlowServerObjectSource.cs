using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject;

/// <summary>
/// Serves both as the object source and as the table declarant, so the tables it declares are
/// exactly the ones its helpers open.
/// </summary>
public class CrudFlowServerObjectSource : IFlowServerObjectSource, ITableDeclarant
{
    /// <summary>
    /// The archive store may be null; FromFlowServerObjectVersions checks for that before reading
    /// from it.
    /// </summary>
    public CrudFlowServerObjectSource(ICrudStore store, ICrudStore archive, ICrudStoreSerializer serializer, FlowServerObjectVault vault)
    {
        this.Archive = archive;
        this.Store = store;
        this.Serializer = serializer;
        this.Vault = vault;
        // The archiver is created last and receives this source together with the archive store.
        this.Archiver = new FlowServerObjectArchiver(this, archive);
    }

    /// <summary>
    /// Read by FromFlowServerObjectVersions only when a caller asks for archived versions and the
    /// store is not null.
    /// </summary>
    public ICrudStore Archive
    {
        get;
    }
    public ICrudStore Store
    {
        get;
    }
    private ICrudStoreSerializer Serializer
    {
        get;
    }
    private FlowServerObjectVault Vault
    {
        get;
    }
    private FlowServerObjectArchiver Archiver
    {
        get;
    }

    #region ITableDeclarant

    /// <summary>
    /// Six record types live in the main store; every Store.On and Store.From helper below opens
    /// one of these tables.
    /// </summary>
    public IEnumerable<TableDeclaration> DeclareTables()
    {
        yield return this.Declare<FlowServerFolderRecord>();
        yield return this.Declare<FlowServerObjectRecord>();
        yield return this.Declare<FlowServerObjectScheduleConfigurationRecord>();
        yield return this.Declare<FlowServerObjectVersionRecord>();
        yield return this.Declare<AppShortNameCounterRecord>();
        yield return this.Declare<DistributedServerObjectVersionRecord>();
    }

    /// <summary>
    /// The archive store holds only version records, which matches FromFlowServerObjectVersions
    /// being the only helper that reads from it.
    /// </summary>
    public IEnumerable<TableDeclaration> DeclareArchives()
    {
        yield return this.Declare<FlowServerObjectVersionRecord>();
    }

    #endregion

    #region IFlowServerObjectSource Members

    /// <summary>
    /// InsertOrReplace means creating an object whose identifier already exists replaces that row,
    /// exactly as UpdateServerObject does.
    /// </summary>
    public void CreateFlowServerObject(ServerFlowObject serverFlowObject)
    {
        this.OnFlowServerObjects(objects =>
            objects.InsertOrReplace(FlowServerObjectRecord.FromDomain(serverFlowObject, this.Serializer)));
    }

    public void DeleteFlowServerFolders(
        IEnumerable<SharedFlowServerFolder> serverFlowFolders)
    {
        // Deletes every folder row whose identifier matches any identifier in the input, in a
        // single table operation.
        this.OnFlowServerFolders(folders =>
            folders.When(h => h.Identifier).IsEqualToAny(serverFlowFolders.Select(x => x.Identifier))
                .Delete());
    }

    /// <summary>
    /// Removes the version row first and then the vault data; the data key is the version's
    /// DataIdentifier or, when that is null, the short form of the version identifier, the same
    /// default GetDataIdentifier uses.
    /// </summary>
    public void DeleteFlowServerObjectDataAndVersion(SharedFlowServerObjectVersion version)
    {
        this.OnFlowServerObjectVersions(versions =>
            versions.When(h => h.VersionIdentifier).IsEqualTo(version.VersionIdentifier).Delete());
        this.Vault.DeleteObject(version.DataIdentifier ?? version.VersionIdentifier.ToShortGuid());
    }

    /// <summary>
    /// Only the version row is deleted here; the vault data for that version is not touched.
    /// </summary>
    public void DeleteFlowServerObjectVersion(Guid versionIdentifier)
    {
        this.OnFlowServerObjectVersions(versions =>
            versions.When(h => h.VersionIdentifier).IsEqualTo(versionIdentifier).Delete());
    }

    public void DeleteFlowServerObjectScheduleConfiguration(Guid identifier)
    {
        // Schedule rows are matched by the server object identifier, not by their own id.
        this.OnFlowServerObjectScheduleConfigurations(schedules =>
            schedules.When(h => h.ServerObjectIdentifier).IsEqualTo(identifier).Delete());
    }

    public void DeleteServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects)
    {
        this.OnFlowServerObjects(objects =>
            objects.When(h => h.Identifier).IsEqualToAny(serverFlowObjects.Select(x => x.Identifier))
                .Delete());
    }

    /// <summary>
    /// Matches on the object identifier and the IsActiveVersion flag, in the main store only.
    /// </summary>
    public SharedFlowServerObjectVersion? GetActiveServerObjectVersionOrNull(Guid objectIdentity)
    {
        return this.SingleOrUntypedFromFlowServerObjectVersions(versions =>
            versions
                .When(v => v.ServerObjectIdentifier).IsEqualTo(objectIdentity)
                .And(v => v.IsActiveVersion).IsEqualTo(true)
                .ConvertSingle(ToDomain));
    }

    public List<SharedFlowServerFolder> GetApplicationPackageFolders(List<Guid> appPackFoldersIds)
    {
        return this.FromFlowServerFolders(folders =>
            folders
                .When(f => f.Identifier).IsEqualToAny(appPackFoldersIds)
                .ConvertAll(ToDomain));
    }

    public SharedDistributedVersion? GetDistributedVersionOrNull(Guid distributedVersionId)
    {
        return this.FromDistributedServerObjectVersions(distributedVersions =>
            distributedVersions
                .When(d => d.VersionIdentifier).IsEqualTo(distributedVersionId)
                .ConvertSingle(ToDomain));
    }

    public List<SharedDistributedVersion> GetDistributedVersions()
    {
        return this.FromDistributedServerObjectVersions(distributedVersions =>
            distributedVersions
                .ConvertAll(ToDomain));
    }

    public List<SharedDistributedVersion> GetDistributedVersions(Guid serverObjectIdentifier)
    {
        return this.FromDistributedServerObjectVersions(distributedVersions =>
            distributedVersions
                .When(f => f.ServerObjectIdentifier).IsEqualTo(serverObjectIdentifier)
                .ConvertAll(ToDomain));
    }

    public SharedFlowServerFolder? GetFlowServerFolderById(Guid folderIdentifier)
    {
        return this.FromFlowServerFolders(folders =>
            folders.When(f => f.Identifier).IsEqualTo(folderIdentifier).ConvertSingle(ToDomain));
    }

    public List<SharedFlowServerFolder> GetFlowServerFolders(bool withArchive = false)
    {
        return this.FromFlowServerFolders(folders =>
            folders.ConvertAll(ToDomain));
    }

    /// <summary>
    /// With no version row the empty Maybe yields false without touching the vault; with a row, the
    /// vault is asked whether the resolved data identifier exists.
    /// </summary>
    public bool HasFlowServerObjectData(Guid versionIdentifier)
    {
        Maybe<string> identifier = this.GetDataIdentifier(versionIdentifier);
        Maybe<bool> exists = identifier.Select(this.Vault.ContainsObject);
        return exists.Otherwise(() => false);
    }

    /// <summary>
    /// Returns null only when the version row is missing; when the row exists the vault read is
    /// attempted under the resolved identifier, and its behaviour for a missing object is up to
    /// ReadObject.
    /// </summary>
    public Stream? ReadFlowServerObjectData(Guid versionIdentifier)
    {
        Maybe<string> identifier = this.GetDataIdentifier(versionIdentifier);

        Maybe<Stream> inStream = identifier.Select(this.Vault.ReadObject);
        return inStream.Otherwise(() => null);
    }

    public async ValueTask WriteFlowServerObjectData(Guid versionIdentifier, Func<Stream, ValueTask> writer)
    {
        // The old identifier is captured before anything is written, so it can still be found and
        // removed once the row points at the new data.
        Maybe<string> currentDataIdentifier = this.GetDataIdentifier(versionIdentifier);
        // Each write gets a fresh data identifier, and the row is pointed at it only after the data
        // is written. Readers keep the old identifier until then.
        string newDataIdentifier = Guid.NewGuid().ToShortGuid();

        await this.Vault.WriteObject(newDataIdentifier, writer);
        // If no version row exists, nothing is repointed, yet the new vault object has still been
        // written.
        this.UpdateFlowServerObjectWithNewDataVersion(versionIdentifier, newDataIdentifier);
        try
        {
            // Cleanup errors are swallowed so that a failed delete of the old data does not fail a
            // write that has already been committed to the row.
            currentDataIdentifier.Do(id => this.Vault.DeleteObject(id));
        }
        catch { }
    }

    private void UpdateFlowServerObjectWithNewDataVersion(Guid versionIdentifier, string newDataIdentifier)
    {
        // Sets DataIdentifier on the matching version row to the new identifier; no row is
        // inserted when none matches.
        this.OnFlowServerObjectVersions(versions =>
            versions
                .When(v => v.VersionIdentifier).IsEqualTo(versionIdentifier)
                .Set(v => v.DataIdentifier).To(newDataIdentifier)
                .Execute());
    }


    /// <summary>
    /// This method first reads all COMPRESSED version data, then calls back
    /// to a writer, which writes all COMPRESSED version data to a temporary location.
    /// After that callback, all version data are moved to the versions' data identifiers.
    /// Therefore, internal data format must NOT be changed between reading and writing data.
    /// </summary>
    /// <param name="versions">The versions</param>
    /// <param name="writer">The writer</param>
    /// <returns>When finished</returns>
    public async ValueTask ProcessFlowServerObjectData(IEnumerable<Guid> versions,
        Func<Guid, Stream, Stream, ValueTask> writer)
    {
        // existing data identifiers
        List<string> existingDataIdentifiers = EnumerableExtensions.Choose(versions, this.GetDataIdentifier)
            .ToList();

        // data identifiers of target location
        Dictionary<Guid, string> newDataIdentifiers = versions.ToDictionary(v => v,
            v => Guid.NewGuid().ToShortGuid());


        // Open all data streams and write them to temporary locations
        // The writer MUST use (and dispose) the data streams given to it
        foreach (var version in versions)
            if (this.GetDataIdentifier(version).TryGetValue(out string? versionOldDataIdentifier))
            {
                using Stream inputStream = this.Vault.ReadObject(versionOldDataIdentifier);
                // Each version's old data is streamed to a fresh identifier via the caller's
                // writer; the versions sequence is enumerated three times in this method, so it
                // has to yield the same items on every pass.
                await this.Vault.WriteObject(newDataIdentifiers[version],
                    outputStream => writer(version, inputStream, outputStream));
            }

        // Now update the version data identifiers
        this.OnFlowServerObjectVersions(table => table.InTransaction(() =>
        {
            // The rows are repointed only after every new vault object has been written, and all
            // repoints run inside one InTransaction call.
            foreach (Guid versionIdentifier in newDataIdentifiers.Keys) // outer Guid == "version id"
                table
                    .When(v => v.VersionIdentifier).IsEqualTo(versionIdentifier)
                    .Set(v => v.DataIdentifier).To(newDataIdentifiers[versionIdentifier])
                    .Execute();
        }));

        // try delete data of old data identifiers, ignoring errors
        foreach (string? dataIdentifierToDelete in existingDataIdentifiers)
            try
            {
                // The old identifiers include the short-guid defaults GetDataIdentifier returns
                // for rows without a DataIdentifier, so those objects are deleted too; failures
                // are ignored.
                this.Vault.DeleteObject(dataIdentifierToDelete);
            }
            catch { }
    }

    public string GetFlowServerObjectDataFilePath(Guid dataVersionIdentifier)
    {
        return "nope";
    }

    public ServerFlowObject? GetFlowServerObjectOrNull(Guid objectIdentity)
    {
        return this.FromFlowServerObjects(objects =>
            objects
                .When(o => o.Identifier).IsEqualTo(objectIdentity)
                .ConvertSingle(ToDomain));
    }

    // IFlowServerObjectSource

    public List<ServerFlowObject> GetFlowServerObjects(bool withArchive = false)
    {
        return this.FromFlowServerObjects(objects =>
            objects.ConvertAll(ToDomain));
    }

    public IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>>
        GetNonDeletedObjectsAndVersions()
    {
        // Both tables are opened in one Store.From call, and ToList forces the lazy iterator to
        // run while the callback still holds them.
        return this.Store.From<FlowServerObjectRecord, FlowServerObjectVersionRecord,
                List<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>>>(
                (objects, versions) => this.GetNonDeletedObjectsAndVersions(objects, versions).ToList());
    }

    private IEnumerable<KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>>
        GetNonDeletedObjectsAndVersions(CrudTable<FlowServerObjectRecord> objects,
            CrudTable<FlowServerObjectVersionRecord> versions)
    {
        // Tracks which objects already received their versions, so the final loop emits only the
        // rest.
        HashSet<Guid> includedObjects = new();
        // Non-deleted objects keyed by identifier; both the grouping loop and the final loop look
        // objects up here.
        Dictionary<Guid, ServerFlowObject> serverObjects = objects
            .When(o => o.Deleted).IsEqualTo(false)
            .QueryAll()
            .ToDictionary(o => o.Identifier, ToDomain);

        // Non-archived versions of non-deleted objects, ordered by object identifier so that equal
        // identifiers sit next to each other when SpanGroupBy groups them.
        IEnumerable<IGrouping<Guid, SharedFlowServerObjectVersion>> groups = versions
            .When(a => a.IsArchive).IsEqualTo(false)
            .And(v => v.ServerObjectIdentifier).In<FlowServerObjectRecord>(objs => objs
                .When(o => o.Deleted).IsEqualTo(false)
                .Column(v => v.Identifier)
            )
            .OrderBy(v => v.ServerObjectIdentifier, SortDirection.Ascending)
            .QueryAll()
            .Select(ToDomain)
            .ToArray()
            .SpanGroupBy(v => v.ServerObjectIdentifier);

        // Example: non-deleted objects A, B and C, with two versions for A and one for C, yield
        // (A, two versions), (C, one version), and then (B, empty list) from the final loop.
        foreach (IGrouping<Guid, SharedFlowServerObjectVersion>? g in groups)
        {
            Guid objectId = g.Key;
            // A group is emitted only when its object was returned by the first query.
            if (serverObjects.TryGetValue(objectId, out ServerFlowObject? obj))
            {
                yield return new KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>(obj, g.ToList());
                // Recorded after the yield, so the final loop skips every object that already had
                // a group.
                includedObjects.Add(objectId);
            }
        }

        // Version entries are removed if an archive export was done
        // Therefore, export objects without a database entry for its version

        // Then complete by remaining objects
        foreach (KeyValuePair<Guid, ServerFlowObject> pair in serverObjects.Where(
                     pair => !includedObjects.Contains(pair.Key)))
            yield return new KeyValuePair<ServerFlowObject, List<SharedFlowServerObjectVersion>>(pair.Value,
                NoVersions);
    }

    public List<ServerFlowObject> GetFlowServerObjectsByIds(IEnumerable<Guid> identities, bool withArchive)
    {
        return this.FromFlowServerObjects(objects =>
            objects.
                When(o => o.Identifier).IsEqualToAny(identities)
                .ConvertAll(ToDomain));
    }

    /// <summary>
    /// Looks the version up in the main store only.
    /// </summary>
    public SharedFlowServerObjectVersion? GetFlowServerObjectVersionOrNull(Guid versionIdentity)
    {
        return this.SingleOrUntypedFromFlowServerObjectVersions(versions =>
            versions
                .When(v => v.VersionIdentifier).IsEqualTo(versionIdentity)
                .ConvertSingle(ToDomain));
    }

    public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersionsByIds(IEnumerable<Guid> identities,
        bool withArchive = false)
    {
        // With withArchive false, Archivable keeps only rows with IsArchive false; with true,
        // main-store rows of any flag are returned, followed by the matching rows from the archive
        // store.
        return this.FromFlowServerObjectVersions(versions =>
            Archivable(versions.When(v => v.VersionIdentifier).IsEqualToAny(identities), withArchive), withArchive);
    }

    public List<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(bool withArchive = false)
    {
        // Same two-store pattern as above, but without an identifier filter.
        return this.FromFlowServerObjectVersions(versions =>
                (withArchive
                    ? versions.QueryAll()
                    : versions.When(a => a.IsArchive).IsEqualTo(false).QueryAll())
                .Select(ToDomain).ToList(), withArchive);
    }

    public SharedArchivableQueryResult<SharedFlowServerObjectVersion> GetFlowServerObjectVersions(
        Guid objectIdentity, bool withArchive)
    {
        return (SharedArchivableQueryResult<SharedFlowServerObjectVersion>)this.FromFlowServerObjectVersions(
            versions => Archivable(
                versions.When(v => v.ServerObjectIdentifier).IsEqualTo(objectIdentity),
                withArchive), withArchive);
    }

    public IReadOnlyDictionary<Guid, int> GetTotalVersionCounts()
    {
        // Counts version rows per non-deleted object in the main store, archived rows included;
        // objects with no version rows do not appear as keys.
        return this.Store.From<FlowServerObjectVersionRecord, Dictionary<Guid, int>>(versions =>
            versions
                .When(v => v.ServerObjectIdentifier).In<FlowServerObjectRecord>(objs => objs
                    .When(o => o.Deleted).IsEqualTo(false)
                    .Column(v => v.Identifier))
                .GroupCount(v => v.ServerObjectIdentifier)
                .ToDictionary(pair => pair.Key, pair => pair.Value));
    }

    public int GetFlowServerObjectVersionsCount(Guid objectIdentity)
    {
        // Counts every version row for the object in the main store, archived rows included.
        return this.SingleOrUntypedFromFlowServerObjectVersions(versions =>
            versions
                .When(v => v.ServerObjectIdentifier).IsEqualTo(objectIdentity)
                .Count());
    }

    public SharedFlowServerObjectScheduleConfiguration? GetScheduleConfiguration(Guid serverObjectIdentifier)
    {
        return this.FromFlowServerObjectScheduleConfigurations(schedules =>
            schedules
                .When(v => v.ServerObjectIdentifier).IsEqualTo(serverObjectIdentifier)
                .ConvertSingle(ToDomain));
    }

    public IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations()
    {
        return this.FromFlowServerObjectScheduleConfigurations(schedules =>
            schedules
                .ConvertAll(ToDomain));
    }

    public ServerAppShortNameCounter? GetServerAppShortNameCounterOrNull(string appShortName)
    {
        // Counters are matched by their short name string, not by an identifier.
        return this.FromAppShortNameCounters(counters =>
            counters
                .When(c => c.AppShortName).IsEqualTo(appShortName)
                .ConvertSingle(ToDomain));
    }

    public IEnumerable<ServerAppShortNameCounter> GetServerAppShortNameCounters()
    {
        return this.FromAppShortNameCounters(counters =>
            counters
                .ConvertAll(ToDomain));
    }

    public void InsertOrReplaceDistributedVersion(SharedDistributedVersion distributedVersion)
    {
        this.OnDistributedServerObjectVersions(versions =>
            versions.InsertOrReplace(DistributedServerObjectVersionRecord.FromDomain(distributedVersion)));
    }

    public void InsertOrReplaceFlowServerObjectVersion(SharedFlowServerObjectVersion sharedFlowServerObjectVersion)
    {
        this.OnFlowServerObjectVersions(versions => versions.InsertOrReplace(
            FlowServerObjectVersionRecord.FromDomain(sharedFlowServerObjectVersion, this.Serializer)));

        // Every insert or update of version rows in this class is followed by this call.
        this.Archiver.RevertArchive();
    }

    public Stream ReadDistributedVersionData(Guid distributedVersionId)
    {
        // Distributed version data is addressed in the vault by its own id, with no data
        // identifier lookup as object versions use.
        return this.Vault.ReadDistributedVersion(distributedVersionId);
    }

    public ValueTask SaveDistributedVersionData(Guid distributedVersionId,
        Func<Stream, ValueTask> writer)
    {
        return this.Vault.WriteDistributedVersion(distributedVersionId, writer);
    }

    public void SaveFlowServerFolder(SharedFlowServerFolder serverFlowFolder)
    {
        this.OnFlowServerFolders(folders =>
            folders.InsertOrReplace(FlowServerFolderRecord.FromDomain(serverFlowFolder)));
    }

    public void SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration config)
    {
        this.OnFlowServerObjectScheduleConfigurations(schedule =>
            schedule.InsertOrReplace(FlowServerObjectScheduleConfigurationRecord.FromDomain(config)));
    }

    public void SaveServerAppShortNameCounter(ServerAppShortNameCounter appShortNameCounter)
    {
        this.OnAppShortNameCounters(counters =>
            counters.InsertOrReplace(AppShortNameCounterRecord.FromDomain(appShortNameCounter)));
    }

    public void UpdateFlowServerObjectVersion(SharedFlowServerObjectVersion version)
    {
        this.OnFlowServerObjectVersions(versions =>
            versions.InsertOrReplace(FlowServerObjectVersionRecord.FromDomain(version, this.Serializer)));

        this.Archiver.RevertArchive();
    }

    public void UpdateFlowServerObjectVersions(IEnumerable<SharedFlowServerObjectVersion> versions)
    {
        // All records go to the table in one InsertOrReplaceMany call, followed by a single
        // RevertArchive.
        this.OnFlowServerObjectVersions(vers =>
            vers.InsertOrReplaceMany(versions.Select(itm =>
                FlowServerObjectVersionRecord.FromDomain(itm, this.Serializer))));

        this.Archiver.RevertArchive();
    }

    public void UpdateServerObject(ServerFlowObject serverFlowObject)
    {
        this.OnFlowServerObjects(objects =>
            objects.InsertOrReplace(FlowServerObjectRecord.FromDomain(serverFlowObject, this.Serializer)));
    }

    public void UpdateServerObjects(IEnumerable<ServerFlowObject> serverFlowObjects)
    {
        // Each object is written through its own Store.On call rather than as one batch.
        foreach (ServerFlowObject serverFlowObject in serverFlowObjects) this.UpdateServerObject(serverFlowObject);
    }

    public void UpdateWorkflowScheduleStatus(Guid serverObjectIdentifier, string status)
    {
        // Only an existing schedule row gets the new status; when none matches, nothing is
        // inserted.
        this.OnFlowServerObjectScheduleConfigurations(schedule =>
            schedule
                .When(s => s.ServerObjectIdentifier).IsEqualTo(serverObjectIdentifier)
                .Set(s => s.Status).To(status)
                .Execute());
    }

    /// <summary>
    /// Adds the IsArchive false filter unless archived rows are wanted, then converts every
    /// matching record to its domain type.
    /// </summary>
    private List<SharedFlowServerObjectVersion> Archivable(
        QueryBuilder<FlowServerObjectVersionRecord> query,
        bool withArchive)
    {
        if (!withArchive)
            query = query
                .And(a => a.IsArchive).IsEqualTo(false);

        return query.ConvertAll(ToDomain);
    }

    #endregion

    #region Mapping functions

    private Maybe<string> GetDataIdentifier(Guid version)
    {
        // Returns an empty Maybe when the version row does not exist; this lets
        // HasFlowServerObjectData, ReadFlowServerObjectData and the write methods skip the vault.
        return this.SingleOrUntypedFromFlowServerObjectVersions(versions =>
        {
            var query = versions
                .When(v => v.VersionIdentifier).IsEqualTo(version);
            Maybe<FlowServerObjectVersionRecord> single = query.QuerySingle();
            // A null or whitespace DataIdentifier falls back to the short form of the version
            // identifier, so rows that were never rewritten still resolve to a vault key.
            return single.Select(r =>
                string.IsNullOrWhiteSpace(r.DataIdentifier) ? version.ToShortGuid() : r.DataIdentifier);
        });
    }

    private SharedFlowServerFolder ToDomain(FlowServerFolderRecord record)
    {
        return record.ToDomain();
    }

    private SharedDistributedVersion ToDomain(DistributedServerObjectVersionRecord record)
    {
        return record.ToDomain();
    }

    /// <summary>
    /// Object and version records need the serializer for conversion; the other record types
    /// convert on their own.
    /// </summary>
    private ServerFlowObject ToDomain(FlowServerObjectRecord record)
    {
        return record.ToDomain(this.Serializer);
    }

    private SharedFlowServerObjectScheduleConfiguration ToDomain(
        FlowServerObjectScheduleConfigurationRecord record)
    {
        return record.ToDomain();
    }

    private SharedFlowServerObjectVersion ToDomain(FlowServerObjectVersionRecord record)
    {
        return record.ToDomain(this.Serializer);
    }

    private ServerAppShortNameCounter ToDomain(AppShortNameCounterRecord record)
    {
        return record.ToDomain();
    }

    /// <summary>
    /// The On helpers run an action without a result through Store.On, while the From helpers
    /// return the callback's value through Store.From; each opens one typed table.
    /// </summary>
    private void OnFlowServerObjects(Action<CrudTable<FlowServerObjectRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnFlowServerObjectScheduleConfigurations(
        Action<CrudTable<FlowServerObjectScheduleConfigurationRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnFlowServerFolders(Action<CrudTable<FlowServerFolderRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnDistributedServerObjectVersions(Action<CrudTable<DistributedServerObjectVersionRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnAppShortNameCounters(Action<CrudTable<AppShortNameCounterRecord>> action)
    {
        this.Store.On(action);
    }

    private T FromFlowServerObjects<T>(Func<CrudTable<FlowServerObjectRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromFlowServerObjectScheduleConfigurations<T>(
        Func<CrudTable<FlowServerObjectScheduleConfigurationRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromFlowServerFolders<T>(Func<CrudTable<FlowServerFolderRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T SingleOrUntypedFromFlowServerObjectVersions<T>(Func<CrudTable<FlowServerObjectVersionRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private void OnFlowServerObjectVersions(Action<CrudTable<FlowServerObjectVersionRecord>> action)
    {
        this.Store.On(action);
    }

    /// <summary>
    /// Runs the same callback on the main store and, when withArchive is true and an archive store
    /// exists, appends its results; for example, two main-store rows and one archived row give a
    /// list of three, main-store rows first.
    /// </summary>
    private List<SharedFlowServerObjectVersion> FromFlowServerObjectVersions(
        Func<CrudTable<FlowServerObjectVersionRecord>, List<SharedFlowServerObjectVersion>> func,
        bool withArchive = false)
    {
        List<SharedFlowServerObjectVersion> result = this.Store.From(func);
        if (withArchive && this.Archive != null) result.AddRange(this.Archive.From(func));
        return result;
    }

    private T FromDistributedServerObjectVersions<T>(
        Func<CrudTable<DistributedServerObjectVersionRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromAppShortNameCounters<T>(
        Func<CrudTable<AppShortNameCounterRecord>, T> func)
    {
        return this.Store.From(func);
    }

    #endregion

    #region Utilities

    /// <summary>
    /// One empty list instance, given as the version list to every object that has no non-archived
    /// version rows.
    /// </summary>
    private static List<SharedFlowServerObjectVersion> NoVersions { get; } = new();

    #endregion
}
