/*
 * Keeps the client-side runtime state of one sitting and routes its server traffic: the server
 * proxy, local storage, the offline queue, job states, menus, executions, seeds and suitcases.
 * Most server calls build a fresh bus from the current server with CreateRuntimeServerBus and run
 * inside a RootTimeMeasurement scope. ReloadMenusAndExecutions fetches menu configurations,
 * rebuilds Menus and only then reloads executions and seeds, because seed loading and inbox
 * filling both read Menus. Work that must survive going offline, such as handovers, process starts
 * and log points of started processes, is enqueued on the queue rather than sent directly. Create
 * rebuilds a session from JSON, pushing the session's own services onto the packing context before
 * the nested parts are read.
 */
using Client.Glossary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Runtime.Prepared;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Remote;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Client.Runtime.TypeConverters;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Runtime.JobState;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.Runtime
{
    public partial class RuntimeSession : ICommonTrinketsAccessor
    {
        /// <summary>
        /// Not readonly so BypassServer can swap it; every bus is built from the value current at
        /// call time, so a swap affects all later server calls.
        /// </summary>
        private IRuntimeServer<Guid> server;

        /// <summary>
        /// The owning FlowSession, source of the sitting key, login, roles, language and
        /// translations; FlowClient and PackingKit are reached through it.
        /// </summary>
        private readonly FlowSession session;

        /// <summary>
        /// Execution infos known to the server, replaced by ReloadExecutions and restored by
        /// Create.
        /// </summary>
        private readonly ExecutionInfoCollection executions;

        /// <summary>
        /// Execution seeds, filled either from the server or by running seed workflows locally.
        /// </summary>
        private readonly ExecutionSeedCollection seeds;

        /// <summary>
        /// Not readonly because Create replaces it with the collection read from JSON.
        /// </summary>
        private SuitcaseCollection suitcases;

        /// <summary>
        /// Also replaced by Create with the deserialized queue.
        /// </summary>
        private RuntimeSessionQueue queue;

        /// <summary>
        /// Owns vaults, treasurers and suitcase storage, and removes stored data of executions and
        /// processes that are no longer kept.
        /// </summary>
        private readonly StorageManager storageManager;

        /// <summary>
        /// The last configuration list from the server, kept so Create can rebuild Menus from it
        /// after deserialization.
        /// </summary>
        private List<SharedMenuConfiguration> menuConfigurations = new List<SharedMenuConfiguration>();

        /// <summary>
        /// Changed only through BecomeDirty and BecomeClean; the reload methods set it once their
        /// work is done.
        /// </summary>
        private bool isDirty;

        public Dictionary<Guid, SharedHelpRequestStatus> helpRequestStatuses;

        private Dictionary<Guid, string> helpRequestComments;

        private readonly ReuseProxy<Guid, Workflow> workflowReuseProxy = new ReuseProxy<Guid, Workflow>();

        /// <summary>
        /// Starts as an empty collection and is replaced as a whole by ReloadMenusAndExecutions and
        /// by Create.
        /// </summary>
        public WorkflowMenuCollection Menus { get; private set; }

        /// <summary>
        /// Replaced by Create with the deserialized container.
        /// </summary>
        public JobStateContainer Jobs { get; private set; }

        public RuntimeSessionQueue Queue => queue;

        public IEnumerable<Suitcase> Suitcases => suitcases.Suitcases;

        /// <summary>
        /// Builds a new resolver per call; All stops at the first identity that cannot be resolved
        /// and yields true for an empty list.
        /// </summary>
        internal bool CanResolveAllSuitcases(IEnumerable<Guid> suitcaseIdentities)
        {
            var resolver = new RuntimeSessionSuitcaseResolver(this);
            return suitcaseIdentities.All(s => resolver.CanResolve(s));
        }

        public IRuntimeServer<Guid> Server => server;

        /// <summary>
        /// The order of steps matters: FlowClient is read through the session field, so it is
        /// assigned first, and storageManager needs SessionContext.Storage, so SessionContext is
        /// built before it.
        /// </summary>
        public RuntimeSession(FlowSession session)
        {
            this.session = session;

            // The default remote server; BypassServer can replace it after construction.
            server = new RemoteRuntimeServer(FlowClient.CreateRemoteChannel(), FlowClient.Serializer);

            // The queue gets the session itself and the packing kit.
            queue = new RuntimeSessionQueue(this, PackingKit);

            WorkflowStorage = new WorkflowStorage(session.FlowClient.ClientContext.WorkflowStorage);

            // The language is passed as a lambda, so the context always sees the session's current
            // language rather than the one at construction.
            SessionContext = new SessionContext(
                FlowClient.ClientContext,
                new UserIdentity(session.Login), session.AllUserRoles,
                () => FlowSession.LanguageCode,
                this,
                FlowClient.ClientContext.SessionStorage.Subsector(session.SittingKey.ToShortGuid()));

            // The downloader gets a bus factory instead of a bus, so downloads use whichever
            // server is current when they run, including one set by BypassServer.
            storageManager = new StorageManager(SessionContext.Storage, FlowClient.Serializer, new TreasureDownloader(() => CreateRuntimeServerBus(), SittingKey));

            executions = new ExecutionInfoCollection(PackingKit);

            seeds = new ExecutionSeedCollection(PackingKit);

            // Suitcases start empty; ReloadSuitcases or Create fill them.
            suitcases = new SuitcaseCollection(storageManager.SuitcaseStorageCoordinator, Enumerable.Empty<Suitcase>(), PackingKit, storageManager.SuitcasesWriter());

            // Menus without configurations until ReloadMenusAndExecutions or Create builds the
            // real collection.
            Menus = WorkflowMenuCollection.Empty(new RuntimeSessionMenuJobStateAccessor(this), new TranslationResolver(() => LanguageCode), FlowSession.Translations.Inbox);

            Jobs = new JobStateContainer(new RuntimeSessionJobEnvironment(this));

            // Both dictionaries start empty for every new session.
            helpRequestStatuses = new Dictionary<Guid, SharedHelpRequestStatus>();

            helpRequestComments = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Fluent setter that swaps the server used by every later bus and returns this session.
        /// </summary>
        public RuntimeSession BypassServer(IRuntimeServer<Guid> runtimeServer)
        {
            server = runtimeServer;

            return this;
        }

        public string LanguageCode => FlowSession.LanguageCode;

        public Guid SittingKey => FlowSession.SittingKey;

        /// <summary>
        /// A new bus on each call, pairing the current server with the session translations.
        /// </summary>
        public ServerErrorTranslationBus<IRuntimeServer<Guid>> CreateRuntimeServerBus()
        {
            return new ServerErrorTranslationBus<IRuntimeServer<Guid>>(server, FlowSession.Translations);
        }

        public FlowSession FlowSession => session;

        private FlowClient FlowClient => FlowSession.FlowClient;

        internal SessionContext SessionContext { get; private set; }

        /// <summary>
        /// The client context itself serves as the packing kit.
        /// </summary>
        internal IPackingKit PackingKit => FlowClient.ClientContext; 

        internal WorkflowStorage WorkflowStorage { get; private set; }

        internal StorageManager StorageManager => storageManager;

        public bool IsRegisteredForPushNotifications { get; private set; }

        /// <summary>
        /// Only startable workflows of the current menus are listed.
        /// </summary>
        public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => Menus.AllStartableWorkflows.Select(w => w.SharedWorkflowHeader);

        internal IEnumerable<SharedExecutionInfo> SharedExecutionInfos => executions.Select(e => e.Shared);

        internal ExecutionInfoCollection ExecutionInfos => executions;

        internal ExecutionSeedCollection ExecutionSeeds => seeds;

        internal bool IsOfflineCapable
        {
            get { return FlowClient.ClientContext.IsOfflineCapable; }
        }

        internal void BecomeDirty()
        {
            isDirty = true;
        }

        internal void BecomeClean()
        {
            isDirty = false;
        }

        internal bool IsDirty
        {
            get { return isDirty; }
        }

        /// <summary>
        /// Executions whose stored data CleanUp must keep: running root executions plus every
        /// execution with a handover still waiting in the queue.
        /// </summary>
        private IEnumerable<Guid> KeeperExecutionIdentities
        {
            get { return Jobs.RunningRootExecutions.Concat(queue.OfType<HandoverQueueItem>().Select(i => i.ExecutionIdentity)); }
        }

        /// <summary>
        /// Processes kept by CleanUp by the same rule: running processes plus processes of queued
        /// handovers.
        /// </summary>
        private IEnumerable<Guid> KeeperProcessIdentities
        {
            get { return Jobs.RunningProcesses.Concat(queue.OfType<HandoverQueueItem>().Select(i => i.ProcessIdentity)); }
        }

        /// <summary>
        /// The client has no application packages: the workflow is the one of that version,
        /// stored or downloaded like any other.
        /// </summary>
        public ValueTask<Workflow> SupplyWorkflowAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            // The version's Guid alone selects the workflow; the app id and package id are not
            // used.
            return GetWorkflow(version.Value);
        }

        public ValueTask<Workflow> SupplyWorkflowTransientAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            // Same lookup as SupplyWorkflowAsync.
            return GetWorkflow(version.Value);
        }

        #region ICheckpointTracker Members
        public async Task ReportCheckpoint(Guid workflowIdentity, string title, string detailText)
        {
            // The checkpoint is built before the call so the server receives title, detail text
            // and workflow identity together.
            var checkpoint = new SharedCheckpoint { Title = title, DetailText = detailText, WorkflowIdentity = workflowIdentity };

            try
            {
                await RootTimeMeasurement.MeasureAsync("REPORT_CHECKPOINT", measurement => CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.ReportCheckpoint(FlowSession.SittingKey, checkpoint), measurement));
            }
            catch { } //Some clients will remove the contact if a timeout occurs (Offline Servers)
        }
        #endregion

        /// <summary>
        /// Looks up the active job to decide how the log point travels: queued under the job's
        /// process, or sent straight to the server.
        /// </summary>
        public async Task RegisterLogPoint(Guid executionIdentity, Guid workflowIdentity, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane)
        {
            var job = await Jobs.GetActiveJob(executionIdentity);
            // The time stamp is local time at registration, not at delivery from the queue.
            var logPoint = new SharedLogPoint { Name = name, TimeStamp = DateTime.Now, Data = variables.ToArray() };

            if (job.ProcessIdentity.HasValue) //don't do it as offline queue process as it has not been started and an error will be traced 
            {
                // The inverted fromOfflineLane goes to Enqueue, the same inversion HandoverJob,
                // FinishHandover and StartProcess use.
                await queue.Enqueue(new LogPointQueueItem(job.ProcessIdentity.Value, workflowIdentity, logPoint, new SharedMultilanguageString()), job.Title, job.Icon, !fromOfflineLane);
            }
            else //register directly (usually at install offline queue)
            {
                // Unlike the end and start events, errors from this direct call are not caught and
                // reach the caller.
                await RootTimeMeasurement.MeasureAsync("REGISTER_LOGPOINT", measurement => CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.RegisterLogPoint(FlowSession.SittingKey, workflowIdentity, logPoint), measurement));
            }
        }

        /// <summary>
        /// Every error of the server call is swallowed, so ending a workflow never fails because of
        /// this registration.
        /// </summary>
        public async Task RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string user, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity)
        {
            await RootTimeMeasurement.MeasureAsync(async measurement =>
            {
                try
                {
                    await CreateRuntimeServerBus()
                        .CallAsync<string>(
                            async (r, measure) =>
                            await r.RegisterEndWorkflowEvent(FlowSession.SittingKey, workflowIdentifier,
                                                       new SharedWorkflowEvent
                                                           {
                                                               TimeStamp = DateTime.Now,
                                                               ExecutingUser = user,
                                                               Variables = variables,
                                                               StartTime = startTime,
                                                               ProcessIdentity = processIdentity
                                                           }), measurement);
                }
                catch
                {
                    //Doesn't matter ! It is used for statistical purposes only
                }
            });
        }

        /// <summary>
        /// Public entry that opens the measurement scope for the private overload.
        /// </summary>
        public Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey)
        {
            return RootTimeMeasurement.MeasureAsync("REFRESH_HOLD_STATUS", measurement => GetParallelTrackStatuses(groupKey, measurement));
        }

        /// <summary>
        /// Locally queued handovers of the group come first, then the tracks the server knows.
        /// </summary>
        private async Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey, TimeMeasurement measurement)
        {
            // Local tracks are read before the server call, so they reflect the queue as it was
            // when the call started.
            var queuedTracks = GetQueuedParallelTracks(groupKey);

            // The server reports the tracks of the group it knows about.
            var executionInfos = await CreateRuntimeServerBus().CallAsync((r, measure) => r.GetExecutionGroupStatus(this.FlowSession.SittingKey, groupKey), measurement);

            // ToArray runs the projection once, using the language code current at this moment.
            return queuedTracks.Concat(executionInfos.QueryResult.Select(e => e.ToParallelTrackInfo(SessionContext.LanguageCode))).ToArray();
        }

        public async Task<IMaybe<ITrinketSpace>> TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity)
        {
            // The join is allowed only when every track in the group is either this execution or
            // completed. The server status call is skipped when a queued local track blocks the
            // join. A group with no tracks at all also passes.
            bool joinable(ParallelTrackInfo t) => t.ExecutionIdentity == executionIdentity || t.Status == ParallelTrackInfo.ParallelTrackStatus.Completed;
            // The && short-circuits: when a queued local track belongs to another execution and is
            // not completed, the server status call is never made; two completed server tracks
            // plus this execution pass.
            if (GetQueuedParallelTracks(groupKey).All(joinable) && (await GetParallelTrackStatuses(groupKey)).All(joinable))
            {
                var trinkets = await RootTimeMeasurement.MeasureAsync("JOIN_TRACKS", async measurement =>
                                                                          {
                                                                              // The server joins the tracks and returns the packed
                                                                              // joined execution.
                                                                              var result = await CreateRuntimeServerBus().CallAsync((r, measure) => r.JoinExecutionTracks(FlowSession.SittingKey, groupKey, executionIdentity), measurement);
                                                                              // The packing context gets this session as workflow
                                                                              // supplier, the SQLite platform when there is one,
                                                                              // and a treasurer for this execution and process, so
                                                                              // the unpacked trinkets can reach their data.
                                                                              var executionContext = PackingKit.CreatePackingContext().Push<IWorkflowSupplier>(this).PushIfNotNull(SessionContext.SQLitePlatform).Push<ITreasurer>(await storageManager.CreateTreasurer(executionIdentity, processIdentity));
                                                                              // Only the trinkets of the joined execution are
                                                                              // kept; the rest of the unpacked object is
                                                                              // discarded.
                                                                              var workflowExecution = await executionContext.ReadAndUnpackAsync<JoinedWorkflowExecution>(result.Data);

                                                                              return workflowExecution.Trinkets;
                                                                          });

                // The joined trinkets are wrapped as a present result.
                return Actually.Yes(trinkets);
            }
            // When the join is not possible, nothing is sent to the server.
            return Actually.No<ITrinketSpace>();
        }

        public Guid GetApplicationPackageId(Guid workflowVersion)
        {
            return Guid.Empty;
        }

        /// <summary>
        /// A new random Guid on each call, with no check against existing executions.
        /// </summary>
        public Guid CreateUniqueExecutionIdentity()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// The session's OpenID token info; empty when the user did not log in by OpenID.
        /// </summary>
        public IMaybe<SharedOpenIdAuthenticationInfo> Get() => FlowSession.OpenIdAuthenticationInfo.ToMaybe();

        /// <summary>
        /// The catch-all inbox is titled "Inbox" when it is the only one and "Uncategorized" next
        /// to configured inboxes.
        /// </summary>
        private WorkflowMenuCollection CreateMenuCollections(IEnumerable<SharedMenuConfiguration> configurations)
        {
            // This session is wrapped in a caching accessor for common trinkets, and the theme
            // colors come from the FlowSession.
            return WorkflowMenuCollection.Create(configurations, new RuntimeSessionMenuJobStateAccessor(this), new TranslationResolver(() => LanguageCode), new ThemeColorProvider(FlowSession), new CachingCommonTrinketsAccessor(this), FlowSession.Translations.Inbox, FlowSession.Translations.Uncategorized);
        }

        /// <summary>
        /// The same common trinkets an execution of that application package gets.
        /// </summary>
        public ITrinketSpace CreateTrinketSpace(Guid applicationPackageId)
        {
            // The environment information is built from the session, this runtime session and the
            // given package id.
            return CommonTrinkets.Create(new FlowSessionEnvironmentInformationSupplier(session, this, applicationPackageId));
        }

        /// <summary>
        /// Order matters: the theme comes first, Menus must be rebuilt before ReloadExecutions
        /// because seed loading and inbox filling read Menus, and offline downloads read the
        /// rebuilt headers.
        /// </summary>
        public async Task ReloadMenusAndExecutions(TimeMeasurement measurement)
        {
            using (var measure = measurement.Spawn("RELOAD_WORKFLOWS"))
            {
                await SetActiveTheme();

                // Materialized and kept in the field so Create can rebuild the same menus later.
                menuConfigurations = (await CreateRuntimeServerBus().CallAsync((r, m) => r.GetMenuConfigurationList(FlowSession.SittingKey), measure)).ToList();

                Menus = CreateMenuCollections(menuConfigurations);

                // Archived executions are not requested here.
                await ReloadExecutions(false);

                // Only offline-capable clients download the offline workflows.
                if (IsOfflineCapable) await DownloadOfflineWorkflows(measure);

                await ReloadHelpRequestProperties();

                // Set last, so the flag is raised only when every step has succeeded.
                BecomeDirty();
            }
        }

        public async Task ReloadHelpRequestProperties() 
        {
            // Servers without the offline transaction error handling feature are not asked, and
            // the queue buckets keep their current help request properties.
            if (FlowSession.FlowServerContact.ServerFeatures.HasFeature(FlowFeature.ErrorHandlingOfflineTransactions)) 
            {
                var updatedProperties = await GetExecutionHelpRequestUpdatedProperties();

                // The server's updated properties are copied onto the queue buckets.
                Queue.PopulateBucketsHelpRequestProperties(updatedProperties);
            }
        }

        private async Task SetActiveTheme()
        {
            // Servers from 6.6.0 on supply an active theme; older ones get the default theme.
            if (FlowSession.IsServerAtLeast(6, 6, 0))
            {
                var brandingSession = new Sessions.BrandingPortableSession(FlowSession);
                var theme = await brandingSession.GetActiveTheme();

                FlowSession.SetActiveTheme(theme);
            }
            else
            {
                FlowSession.SetActiveTheme(SharedTheme.DefaultTheme);
            }
        }

        public Task SetUserOptions(SharedUserOptions options)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => CreateRuntimeServerBus().CallAsync<string>(async (runtimeServer, measure) => await runtimeServer.SetUserOptions(FlowSession.SittingKey, FlowSession.Login, options), measurement));
        }

        /// <summary>
        /// Walks every menu header that starts in the offline lane and downloads its workflow, one
        /// after the other.
        /// </summary>
        private async Task DownloadOfflineWorkflows(TimeMeasurement parentMeasurement)
        {
            using (var measurement = parentMeasurement.Spawn("DOWNLOAD_OFFLINE_WORKFLOWS"))
            {
                var offlineWorkflowHeaders = Menus.AllWorkflowHeaders.Where(m => m.StartsInOfflineLane);

                foreach (var workflowHeader in offlineWorkflowHeaders)
                {
                    // Each download is awaited before the next header starts.
                    await EnsureDownloaded(workflowHeader.Version);
                }
            }
        }

        /// <summary>
        /// Shortcut that reloads both executions and seeds.
        /// </summary>
        public Task ReloadExecutions(bool withArchive)
        {
            return ReloadExecutions(withArchive, true, true);
        }

        /// <summary>
        /// Each flag skips its server call, and the collection it controls then keeps its previous
        /// contents; inboxes are refilled either way.
        /// </summary>
        public async Task ReloadExecutions(bool withArchive, bool updateExecutions, bool updateSeeds)
        {
            await RootTimeMeasurement.MeasureAsync("RELOAD_EXECUTIONS", async measurement =>
                                                                    {
                                                                        if (updateExecutions) await executions.Update(await GetRemoteAvailableExecutions(measurement, withArchive));

                                                                        // Seeds are fetched only when some menu has a seed
                                                                        // inbox, so a session without seed inboxes makes no
                                                                        // seed call at all.
                                                                        if (updateSeeds && Menus.HasSeedInboxes) await seeds.Update(await GetSeeds(measurement));

                                                                        // Consumed keys are forgotten before the inboxes are
                                                                        // refilled from the new lists.
                                                                        Jobs.ForgetConsumedKeys();

                                                                        await FillInboxes();
                                                                    });

            // Raised only after the measured block finishes; an exception inside it leaves the
            // flag unchanged.
            BecomeDirty();
        }

        private async Task<IEnumerable<SharedExecutionInfo>> GetRemoteAvailableExecutions(TimeMeasurement measurement, bool withArchive)
        {
            // The local executions shadows the field; this method only fetches and does not touch
            // the collection.
            var executions = await CreateRuntimeServerBus().CallAsync((r, measure) => r.GetAvailableExecutions(FlowSession.SittingKey, withArchive), measurement);
            return executions.QueryResult;
        }

        private async Task<IEnumerable<SharedExecutionSeed>> GetSeeds(TimeMeasurement measurement)
        {
            // ShouldGetSeedsFromServer picks the path: the server computes the seeds, or the
            // client builds them itself below.
            if (ServerCompatibility.ShouldGetSeedsFromServer(FlowSession))
                return await CreateRuntimeServerBus().CallAsync((runtimeServer, measure) => runtimeServer.GetSeeds(FlowSession.SittingKey, LanguageCode, session.ExternalCredentials), measurement);

            // Newer servers leave seeds to the client: each header's seed workflow is downloaded
            // and run here, one header after the other.
            var seeds = new List<SharedExecutionSeed>();
            // Headers are processed in sequence, and their seeds are appended in header order.
            foreach (var header in Menus.AllSeededExecutionHeaders) seeds.AddRange(await GetSeeds(header, measurement));
            return seeds;
        }

        /// <summary>
        /// Runs the header's embedded seed workflow and turns each row of its seed table into one
        /// seed; any failure yields no seeds for that header without stopping the others.
        /// </summary>
        private async Task<IEnumerable<SharedExecutionSeed>> GetSeeds(SharedWorkflowHeader header, TimeMeasurement measurement)
        {
            try
            {
                // The seed workflow is embedded in the header's workflow and is matched by its
                // version.
                var storedWorkflow = await GetWorkflow(header.Version);
                var workflow = storedWorkflow.EmbeddedWorkflows.FirstOrThrow(w => w.Version == header.SeedWorkflowVersionOrEmpty, "Cannot find embedded seed workflow.");

                // When a suitcase of the lane's offline datasets cannot be resolved, the header
                // yields no seeds instead of running the workflow.
                if (!CanResolveAllSuitcases(workflow.DefaultLane.OfflineDatasets.Select(d => d.SuitcaseIdentity)))
                    return Enumerable.Empty<SharedExecutionSeed>();

                // Each seed run gets a fresh execution identity and the header's application
                // package id.
                var context = await CreateExecutionContext(workflow.Version, Guid.NewGuid(), null, this, true, header.ApplicationPackageID, false, false);
                // A machine execution with no neighborhood and an empty trinket space, so only the
                // workflow itself produces the seed records.
                var seedWorkflowExecution = await MachineWorkflowExecution.Create(workflow, context, new NoNeighborHood(), EmptyTrinketSpace.Instance);

                // Run with CancellationToken.None, so the run cannot be cancelled from here.
                var result = await seedWorkflowExecution.RunAsync(measurement, CancellationToken.None);

                // The cast throws when the member is not a table, and the catch below then returns
                // no seeds.
                var seedTable = (TableTrinket)result.RecordTrinket[RecordVariable.SeedRecordTableMember];

                var seeds = new List<SharedExecutionSeed>();

                // The reader is disposed once all rows are read or an error leaves the block.
                using (var seedReader = await seedTable.GetReader())
                {
                    while (await seedReader.Read())
                    {
                        // Each row is turned into a record trinket using the table's field names.
                        var currentRecord = seedReader.ToRecordTrinket(seedTable.FieldNames);
                        // The whole row is packed as the seed content, and its key is the
                        // SeedKeyName field as text; a key field holding 42 gives the key "42".
                        var seed = new SharedExecutionSeed(header, PackedContent<TrinketDictionary>.Create(PackingKit.PackAndWrite(currentRecord.ToTrinketDictionary())), currentRecord[header.SeedKeyName].ToNativeType().ToString());
                        seeds.Add(seed);
                    }
                }

                return seeds;
            }
            catch
            {
                return Enumerable.Empty<SharedExecutionSeed>();
            }
        }

        /// <summary>
        /// Replaces the suitcases with the server's list and raises the dirty flag after the
        /// measured block completes.
        /// </summary>
        public async Task ReloadSuitcases()
        {
            await RootTimeMeasurement.MeasureAsync("RELOAD_SUITCASES",
                                        async measurement =>
                                        {
                                            var newSuitcases = await CreateRuntimeServerBus().CallAsync((r, measure) => r.GetSuitcases(FlowSession.SittingKey), measurement);
                                            // Suitcases of paused offline jobs stay in storage.
                                            await suitcases.Update(newSuitcases, suitcases.Suitcases.Select(s => s.Identifier).Where(id => Jobs.HasPausedOfflineJobs(id)).ToArray());
                                        });

            BecomeDirty();
        }

        /// <summary>
        /// A treasure held in a suitcase came from the server and is not sent back. With
        /// uploadAgain a treasure already marked as remote is sent once more (after the server
        /// lost its process).
        /// </summary>
        public Task UploadTreasureAndUpdateVault(TreasureId treasureId, Guid? processIdentity, LocalVault vault, SuitcaseStorageCoordinator suitcaseStorage, bool uploadAgain = false)
        {
            // Unwraps the TreasureId to its Guid and opens the measurement scope.
            return RootTimeMeasurement.MeasureAsync("UPLOAD_TREASURE", measurement => UploadTreasureAndUpdateVault(treasureId.Value, processIdentity, vault, suitcaseStorage, uploadAgain, measurement));
        }

        private async Task UploadTreasureAndUpdateVault(Guid treasureId, Guid? processIdentity, LocalVault vault, SuitcaseStorageCoordinator suitcaseStorage, bool uploadAgain, TimeMeasurement measurement)
        {
            // Uploads only a treasure present locally, and then only when uploadAgain is set or it
            // is not yet marked remote; a local, remote-marked treasure with uploadAgain false is
            // skipped.
            if (vault.TreasureExists(treasureId) && (uploadAgain || !vault.ExistsRemotely(treasureId)))
            {
                using (var stream = await vault.ReadTreasureData(treasureId))
                {
                    // The stream is copied into the request body while the put runs.
                    await CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.PutTreasure(FlowSession.SittingKey, treasureId, processIdentity, async s => await stream.CopyToAsync(s)), measurement);
                    // The remote mark is set only after the put succeeds, so a failed upload
                    // leaves it unset and a later call tries again.
                    await vault.SetExistsRemotely(treasureId);
                }
            }
        }

        /// <summary>
        /// Uses the authentication bus, passing both the session key and the sitting key.
        /// </summary>
        public Task TakeBackSitting()
        {
            return RootTimeMeasurement.MeasureAsync("TAKE_BACK_SITTING", measurement => FlowSession.CreateAuthenticationBus().CallAsync((auth, measure) => auth.TakeSession(FlowSession.SessionKey, FlowSession.SittingKey), measurement));
        }

        public Task ValidateSitting(Guid sittingKey)
        {
            return RootTimeMeasurement.MeasureAsync("TAKE_BACK_SITTING", measurement => FlowSession.CreateAuthenticationBus().CallAsync((auth, measure) => auth.ValidateSitting(FlowSession.SittingKey), measurement));
        }

        /// <summary>
        /// Logs out through the authentication bus with the session key and the sitting key.
        /// </summary>
        public Task LogOut()
        {
            return RootTimeMeasurement.MeasureAsync("LOG_OUT", measurement => FlowSession.CreateAuthenticationBus().CallAsync<string>(async (auth, measure) => await auth.LogOut(FlowSession.SessionKey, FlowSession.SittingKey), measurement));
        }

        /// <summary>
        /// Packs the whole execution into the request; blank comment, error message, instance and
        /// transaction names become empty strings, and the response comment starts empty with
        /// status New.
        /// </summary>
        public Task<string> RequestHelp(DeliverableWorkflowExecution execution, string comment, string errorMessage, string instanceName, string transactionName)
        {
            return RootTimeMeasurement.MeasureAsync("REQUEST_HELP", measurement => CreateRuntimeServerBus().CallAsync((r, measure) => r.RequestHelp(FlowSession.SittingKey, new SharedHelpRequest
                                                                                                                                                     {
                                                                                                                                                         DeliverableExecution = PackedContent<DeliverableWorkflowExecution>.Create(PackingKit.PackAndWrite(execution)),
                                                                                                                                                         ExecutionId = execution.ExecutionIdentity,
                                                                                                                                                         HandoverId = execution.HandoverIdentity,
                                                                                                                                                         Login = FlowSession.Login,
                                                                                                                                                         RequestComment = string.IsNullOrWhiteSpace(comment) ? string.Empty : comment,
                                                                                                                                                         ResponseComment = string.Empty,
                                                                                                                                                         Workflow = execution.WorkflowIdentity,
                                                                                                                                                         WorkflowName = execution.Workflow.WorkflowName,
                                                                                                                                                         WorkflowVersion = execution.WorkflowVersion,
                                                                                                                                                         ProcessIdentity = execution.ProcessIdentity,
                                                                                                                                                         Status = SharedHelpRequestStatus.New,
                                                                                                                                                         LanguageCode = FlowSession.LanguageCode,
                                                                                                                                                         ErrorMessage = string.IsNullOrWhiteSpace(errorMessage) ? String.Empty : errorMessage,
                                                                                                                                                         InstanceName = string.IsNullOrWhiteSpace(instanceName) ? String.Empty : instanceName,
                                                                                                                                                         TransactionName = string.IsNullOrWhiteSpace(transactionName) ? String.Empty : transactionName
                                                                                                                                                     }), measurement));
        }

        public async Task DeleteHelp(DeliverableWorkflowExecution execution)
        {
            // Help requests are deleted only on servers with the offline transaction error
            // handling feature.
            if (this.FlowSession.FlowServerContact.ServerFeatures.HasFeature(FlowFeature.ErrorHandlingOfflineTransactions)) 
                await RootTimeMeasurement.MeasureAsync("DELETE_HELP", measurement => CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.DeleteHelp(FlowSession.SittingKey, execution.HandoverIdentity), measurement));
        }

        /// <summary>
        /// Sends only the handover identity with the sitting key.
        /// </summary>
        public Task DeleteHelpOnSessionClose(Guid handoverId)
        {
            return RootTimeMeasurement.MeasureAsync("DELETE_HELP_ON_SESSION_CLOSE", measurement => CreateRuntimeServerBus().CallAsync((r, measure) => r.DeleteHelpOnSessionClose(FlowSession.SittingKey, handoverId), measurement));
        }

        /// <summary>
        /// One handover identity per queue bucket, gathered into a list before the measured call.
        /// </summary>
        private Task<Dictionary<Guid, SharedHelpRequestUpdatedProperties>> GetExecutionHelpRequestUpdatedProperties() 
        {
            var handoverIdentities = queue.GetBuckets().Select(x => x.GetTaskHandoverIdentity()).ToList();

            return RootTimeMeasurement.MeasureAsync("GET_HELP_REQUEST_UPDATED_PROPERTIES", measurement => CreateRuntimeServerBus().CallAsync((runtimeServer, measure) => runtimeServer.GetExecutionHelpRequestUpdatedProperties(FlowSession.SittingKey, handoverIdentities), measurement));
        }

        /// <summary>
        /// The flag is set only after the server call succeeds, and Create restores it from JSON.
        /// </summary>
        public async Task UpdateDeviceToken(string token)
        {
            await RootTimeMeasurement.MeasureAsync("UPDATE_DEVICE_TOKEN", measurement => CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.UpdateDeviceToken(FlowSession.SittingKey, token), measurement));
            IsRegisteredForPushNotifications = true;
        }

        /// <summary>
        /// Opens the START_WORKFLOW measurement around the preparation.
        /// </summary>
        internal Task<PreparedExecution> PrepareLocalExecution(Guid workflowIdentity, ITrinketSpace startTrinketSpaceOrNull)
        {
            return RootTimeMeasurement.MeasureAsync("START_WORKFLOW", measurement => PrePrepareExecution(workflowIdentity, startTrinketSpaceOrNull, measurement));
        }

        /// <summary>
        /// Cleans storage, finds the seed, downloads its workflow, starts a process when needed and
        /// creates a user execution fed with the seed's trinkets.
        /// </summary>
        internal Task<PreparedSeededExecution> PrepareSeededExecution(Guid workflowIdentity, string seedKey)
        {
            return RootTimeMeasurement.MeasureAsync("TAKE_SEED", async measurement =>
                                                                {
                                                                    // Cleanup runs first, so storage of executions and
                                                                    // processes that are not kept is dropped before the
                                                                    // new execution creates its own.
                                                                    await CleanUp();
                                                                    var seedInfo = Menus.FindResumableSeedWorkflowOrNull(workflowIdentity, seedKey);

                                                                    // A seed that is no longer resumable gets the
                                                                    // removed-or-archived user message.
                                                                    if (seedInfo == null)
                                                                        throw new FlowClientUserMessageException(FlowSession.Translations.ExecutionRemovedOrArchived);

                                                                    var seed = seedInfo.ExecutionSeed;
                                                                    await EnsureDownloaded(seed.WorkflowHeader.Version);
                                                                    var workflow = await GetWorkflow(seed.WorkflowHeader.Version);

                                                                    // First throws when no entry point is open to the
                                                                    // user's roles.
                                                                    var firstEntryPoint = workflow.FindUserEntryPoints(FlowSession.AllUserRoles).First();
                                                                    // Offline only when both the entry lane allows it
                                                                    // and the client is offline capable.
                                                                    var canRunOffline = firstEntryPoint.Lane.CanRunOffline && IsOfflineCapable;
                                                                    var processIdentity = await StartProcessIfNeeded(workflow, seedInfo.Title, seedInfo.WorkflowHeader.IconIdentifier, canRunOffline);

                                                                    var execution = await UserWorkflowExecution.Create(firstEntryPoint, this, processIdentity, SessionContext.WorkflowSupplier, seed.WorkflowHeader.ApplicationPackageID, seed.SeedTrinkets);
                                                                    // The execution is titled with the header title,
                                                                    // while the prepared result carries the seed info
                                                                    // title.
                                                                    execution.Title = seed.WorkflowHeader.Title;

                                                                    return new PreparedSeededExecution(execution, processIdentity, seed, seedInfo.Title);
                                                                });
        }

        internal Task<PreparedPickedUpExecution> PrepareHandedOverExecution(Guid handoverIdentity)
        {
            // Opens the TAKE_EXECUTION measurement around the pickup.
            return RootTimeMeasurement.MeasureAsync("TAKE_EXECUTION", measurement => PrePickUpHandedoverExecution(handoverIdentity, measurement));
        }

        private Task FillInboxes()
        {
            // UnionBy keeps the first item per ReceivedJobKey, so a running seeded execution hides
            // the stored seed with the same key instead of showing twice.
            return Menus.FillAllInboxes(executions.Concat(Jobs.RunningPickedUpExecutions), Jobs.RunningSeededExecutions.UnionBy(seeds, e => ReceivedJobKey.FromSeed(e)));
        }

        private ValueTask CleanUp()
        {
            // Keeps the data of running jobs and queued handovers and lets the storage manager
            // remove the rest.
            return storageManager.Clean(KeeperExecutionIdentities, KeeperProcessIdentities);
        }

        /// <summary>
        /// Delegates to the storage manager, with or without a process identity.
        /// </summary>
        internal ValueTask<LocalVault> GetVault(Guid executionIdentity, Guid? processIdentity)
        {
            return storageManager.GetVault(executionIdentity, processIdentity);
        }

        /// <summary>
        /// True while a handover of the process still waits in the offline queue.
        /// </summary>
        private bool HasPendingOfflineHandovers(Guid? processIdentity)
        {
            return processIdentity.HasValue && queue.OfType<HandoverQueueItem>().Any(i => i.ProcessIdentity == processIdentity.Value);
        }

        /// <summary>
        /// The connector authentications the workflow's header asks for at run time; none for a
        /// workflow not in the menus.
        /// </summary>
        public IEnumerable<SharedClientAuthenticationDefinition> GetRunTimeAuthenticationDefinitions(Guid workflowIdentity)
        {
            return SharedWorkflowHeaders.FirstOrDefault(h => h.Identity == workflowIdentity)?.RunTimeAuthenticationDefinitions ?? Enumerable.Empty<SharedClientAuthenticationDefinition>();
        }

        /// <summary>
        /// The execution is saved before it is enqueued, so the queue item never refers to missing
        /// data.
        /// </summary>
        internal async Task HandoverJob(DeliverableWorkflowExecution execution, string title, string icon, bool fromOffline, bool alreadyStarted)
        {
            // The execution is stored under its own identity, where the queue item reads it back.
            var treasurer = await storageManager.CreateTreasurer(execution.ExecutionIdentity, execution.ProcessIdentity);
            await treasurer.SaveTreasure(async s =>
            {
                // Disposing the writer flushes the UTF-8 output before the save completes.
                using (var writer = new StreamWriter(s, Encoding.UTF8))
                    await PackingKit.CreatePackingContext().PackAndWrite(execution, writer, false);
            }, new TreasureId(execution.ExecutionIdentity));

            // The queue item is created from the same execution, with alreadyStarted passed on.
            await queue.Enqueue(await HandoverQueueItem.Create(execution, alreadyStarted), title, icon, !fromOffline);
        }

        internal Task FinishHandover(Guid handoverIdentity, string title, string icon, bool fromOffline)
        {
            // Only the handover identity is queued, with an empty multilanguage string.
            return queue.Enqueue(new FinishHandoverQueueItem(handoverIdentity, new SharedMultilanguageString()), title, icon, !fromOffline);
        }

        internal Task StartProcess(Guid processIdentity, Guid workflowVersion, string title, string icon, bool fromOffline)
        {
            // The start time is taken when the item is enqueued, not when the queue sends it.
            return queue.Enqueue(new StartProcessQueueItem(processIdentity, workflowVersion, DateTime.Now, new SharedMultilanguageString()), title, icon, !fromOffline);
        }

        /// <summary>
        /// Like RegisterEndWorkflow, every error is swallowed.
        /// </summary>
        private async Task RegisterStartWorkflow(Guid executionIdentity, Guid workflowIdentifier, string user, IEnumerable<KeyValuePair<string, string>> variables)
        {
            await RootTimeMeasurement.MeasureAsync(async measurement =>
            {
                try
                {
                    await CreateRuntimeServerBus().CallAsync<string>(async (r, measure) => await r.RegisterStartWorkflowEvent(FlowSession.SittingKey, workflowIdentifier, new SharedWorkflowEvent { TimeStamp = DateTime.Now, ExecutingUser = user, Variables = variables }), measurement);
                }
                catch
                {
                    //Doesn't matter ! It is used for statistical purposes only
                }
            });
        }

        /// <summary>
        /// Reads what WriteToJson writes and restores the session as the packed constructor does.
        /// The session, its SQLite platform, the suitcase coordinator and a job environment are
        /// pushed before the nested parts are read, because their converters peek them.
        /// </summary>
        public static async ValueTask<RuntimeSession> Create(IJsonReader reader, PackingContext context)
        {
            // The FlowSession is peeked from the context, so the caller must have pushed it first.
            var session = new RuntimeSession(context.Peek<FlowSession>());
            context.Push<RuntimeSession>(session);
            context.PushIfNotNull(session.SessionContext.SQLitePlatform);
            context.Push<SuitcaseStorageCoordinator>(session.storageManager.SuitcaseStorageCoordinator);
            context.Push<IJobEnvironment>(new RuntimeSessionJobEnvironment(session));

            session.menuConfigurations = reader.ReadSerializedObject<List<SharedMenuConfiguration>>(RuntimeSessionTypeConverter.MENU_CONFIGURATIONS_NAME, context);
            session.IsRegisteredForPushNotifications = reader.ReadBoolProperty(RuntimeSessionTypeConverter.IS_REGISTERED_FOR_PUSH_NOTIFICATIONS_NAME);
            session.queue = await reader.ReadKnownObject<RuntimeSessionQueue>(RuntimeSessionTypeConverter.QUEUE_NAME, context);
            session.Jobs = await reader.ReadKnownObject<JobStateContainer>(RuntimeSessionTypeConverter.JOBS_NAME, context);
            session.suitcases = await reader.ReadKnownObject<SuitcaseCollection>(RuntimeSessionTypeConverter.SUITCASES_NAME, context);
            // Menus are built only after the configurations are read, because they are created
            // from them.
            session.Menus = session.CreateMenuCollections(session.menuConfigurations);

            // Seeds and executions are restored only when the lists were written.
            var sharedSeeds = reader.ReadSerializedObject<List<SharedExecutionSeed>>(RuntimeSessionTypeConverter.SEEDS_NAME, context);
            // A missing seed list leaves the seed collection empty, as the constructor left it.
            if (sharedSeeds != null) await session.seeds.Update(sharedSeeds);
            var sharedExecutions = reader.ReadSerializedObject<List<SharedExecutionInfo>>(RuntimeSessionTypeConverter.EXECUTIONS_NAME, context);
            // A missing execution list likewise leaves the executions empty.
            if (sharedExecutions != null) await session.executions.Update(sharedExecutions);

            // Inboxes are filled last, once Menus, jobs, seeds and executions are all in place.
            await session.FillInboxes();

            return session;
        }
    }
}
