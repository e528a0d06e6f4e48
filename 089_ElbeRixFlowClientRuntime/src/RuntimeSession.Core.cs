using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using ElbeRix.Flow.Engine.Runtime.Machine;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Runtime.JobState;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.Runtime
{
    public class RuntimeSession : IConnectorTaskExecutor, IWorkflowSupplier, ICanBePacked, ICanCreateExecutionContexts, ICheckpointTracker, IParallelTrackDispatcher, IEventReceiver
    {
        private IRuntimeServer<Guid> server;

        private readonly FlowSession session;

        private readonly ExecutionInfoCollection executions;

        private readonly ExecutionSeedCollection seeds;

        private readonly SuitcaseCollection suitcases;

        private readonly RuntimeSessionQueue queue;

        private readonly StorageManager storageManager;

        private List<SharedMenuConfiguration> menuConfigurations = new List<SharedMenuConfiguration>();

        private bool isDirty;

        public Dictionary<Guid, SharedHelpRequestStatus> helpRequestStatuses;

        private Dictionary<Guid, string> helpRequestComments;

        private readonly ReuseProxy<Guid, Workflow> workflowReuseProxy = new ReuseProxy<Guid, Workflow>();

        public WorkflowMenuCollection Menus { get; private set; }

        internal JobStateContainer Jobs { get; private set; }

        internal RuntimeSessionQueue Queue => queue;

        public IEnumerable<Suitcase> Suitcases => suitcases.Suitcases;

        internal bool CanResolveAllSuitcases(IEnumerable<Guid> suitcaseIdentities)
        {
            var resolver = new RuntimeSessionSuitcaseResolver(this);
            return suitcaseIdentities.All(s => resolver.CanResolve(s));
        }

        public IRuntimeServer<Guid> Server => server;

        public RuntimeSession(FlowSession session)
        {
            this.session = session;

            server = new RemoteRuntimeServer(FlowClient.CreateRemoteChannel(), FlowClient.Serializer);

            queue = new RuntimeSessionQueue(this);

            WorkflowStorage = new WorkflowStorage(session.FlowClient.ClientContext.WorkflowStorage);

            SessionContext = new SessionContext(
                FlowClient.ClientContext,
                new UserIdentity(session.Login), session.AllUserRoles,
                FlowSession.LanguageCode,
                this,
                FlowClient.ClientContext.SessionStorage.Subsector(session.SittingKey.ToShortGuid()));

            // The downloader builds a new bus on every use, so it always talks to the current
            // server, including one set later by BypassServer.
            storageManager = new StorageManager(SessionContext.Storage, FlowClient.Serializer, new TreasureDownloader(() => CreateRuntimeServerBus(), SittingKey));

            executions = new ExecutionInfoCollection(PackingKit);

            seeds = new ExecutionSeedCollection(PackingKit);

            suitcases = new SuitcaseCollection(this, storageManager.SuitcaseStorageCoordinator);

            Menus = WorkflowMenuCollection.Empty(this);

            Jobs = new JobStateContainer(new RuntimeSessionJobEnvironment(this));

            helpRequestStatuses = new Dictionary<Guid, SharedHelpRequestStatus>();

            helpRequestComments = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Replaces the server for every bus created afterwards and returns this session so the
        /// call can be chained.
        /// </summary>
        public RuntimeSession BypassServer(IRuntimeServer<Guid> runtimeServer)
        {
            server = runtimeServer;

            return this;
        }

        public string LanguageCode => FlowSession.LanguageCode;

        public Guid SittingKey => FlowSession.SittingKey;

        public ServerErrorTranslationBus<IRuntimeServer<Guid>> CreateRuntimeServerBus()
        {
            // Each call gets a new bus over the current server, with server errors translated
            // through the session's translations.
            return new ServerErrorTranslationBus<IRuntimeServer<Guid>>(server, FlowSession.Translations);
        }

        public FlowSession FlowSession => session;

        private FlowClient FlowClient => FlowSession.FlowClient;

        internal SessionContext SessionContext { get; private set; }

        internal IPackingKit PackingKit => FlowClient.ClientContext; 

        internal WorkflowStorage WorkflowStorage { get; private set; }

        internal StorageManager StorageManager => storageManager;

        public bool IsRegisteredForPushNotifications { get; private set; }

        internal IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => Menus.AllStartableWorkflows.Select(w => w.SharedWorkflowHeader);

        internal IEnumerable<SharedExecutionInfo> SharedExecutionInfos => executions.Select(e => e.Shared);

        internal ExecutionInfoCollection ExecutionInfos => executions;

        internal ExecutionSeedCollection ExecutionSeeds => seeds;

        public void ReloadMenusAndExecutions(TimeMeasurement measurement)
        {
            using (var measure = measurement.Spawn("RELOAD_WORKFLOWS"))
            {
                SetActiveTheme();

                // Order matters here. The theme is set first, the menus are rebuilt before
                // ReloadExecutions because it checks Menus.HasSeedInboxes and fills inboxes, and
                // offline downloads read the new menu headers.
                menuConfigurations = CreateRuntimeServerBus().Call((r, m) => r.GetMenuConfigurationList(FlowSession.SittingKey, m), measure, false).ToList();

                Menus = WorkflowMenuCollection.Create(menuConfigurations, this);

                ReloadExecutions(false);

                // Offline-capable clients pre-download every workflow that starts in an offline
                // lane, so it can be started later without a connection.
                if (IsOfflineCapable) DownloadOfflineWorkflows(measure);

                ReloadHelpRequestProperties();

                BecomeDirty();
            }
        }

        public void ReloadHelpRequestProperties() 
        {
            // Help request properties are fetched only from servers that have the offline
            // transaction error handling feature. Otherwise the queue buckets are left as they
            // are.
            if (FlowSession.FlowServerContact.ServerFeatures.HasFeature(FlowFeature.ErrorHandlingOfflineTransactions)) 
            {
                var updatedProperties = GetExecutionHelpRequestUpdatedProperties();

                Queue.PopulateBucketsHelpRequestProperties(updatedProperties);
            }
        }

        private void SetActiveTheme()
        {
            // Branding themes come from servers at version 6.6.0 or later. Older servers get the
            // default theme.
            if (FlowSession.IsServerAtLeast(6, 6, 0))
            {
                var brandingSession = new Sessions.BrandingPortableSession(FlowSession);
                var theme = brandingSession.GetActiveTheme();

                FlowSession.SetActiveTheme(theme);
            }
            else
            {
                FlowSession.SetActiveTheme(SharedTheme.DefaultTheme);
            }
        }

        internal bool IsOfflineCapable
        {
            get { return FlowClient.ClientContext.IsOfflineCapable; }
        }

        /// <summary>
        /// The dirty flag is set after every reload and cleared only by BecomeClean.
        /// </summary>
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

        public void SetUserOptions(SharedUserOptions options)
        {
            RootTimeMeasurement.Measure(measurement => CreateRuntimeServerBus().Call((runtimeServer, measure) => runtimeServer.SetUserOptions(FlowSession.SittingKey, FlowSession.Login, options, measure), measurement));
        }

        private void DownloadOfflineWorkflows(TimeMeasurement parentMeasurement)
        {
            using (var measurement = parentMeasurement.Spawn("DOWNLOAD_OFFLINE_WORKFLOWS"))
            {
                var offlineWorkflowHeaders = Menus.AllWorkflowHeaders.Where(m => m.StartsInOfflineLane);

                foreach (var workflowHeader in offlineWorkflowHeaders)
                {
                    DownloadAndStoreWorkflowIfNeeded(workflowHeader.Version, measurement);
                }
            }
        }

        public void ReloadExecutions(bool withArchive)
        {
            ReloadExecutions(withArchive, true, true);
        }

        public void ReloadExecutions(bool withArchive, bool updateExecutions, bool updateSeeds)
        {
            RootTimeMeasurement.Measure("RELOAD_EXECUTIONS", measurement =>
                                                                    {
                                                                        // withArchive is passed on to the server so archived
                                                                        // executions can be included.
                                                                        if (updateExecutions) executions.Update(GetRemoteAvailableExecutions(measurement, withArchive));

                                                                        // Seeds are fetched only when some menu has a seed
                                                                        // inbox.
                                                                        if (updateSeeds && Menus.HasSeedInboxes) seeds.Update(GetSeeds(measurement));

                                                                        // Consumed job keys are forgotten after the refresh,
                                                                        // before the inboxes are refilled.
                                                                        Jobs.ForgetConsumedKeys();

                                                                        FillInboxes();
                                                                    });

            BecomeDirty();
        }

        private IEnumerable<SharedExecutionInfo> GetRemoteAvailableExecutions(TimeMeasurement measurement, bool withArchive)
        {
            var executions = CreateRuntimeServerBus().Call((r, measure) => r.GetAvailableExecutions(FlowSession.SittingKey, withArchive, measure), measurement, false);
            return executions.QueryResult;
        }

        private IEnumerable<SharedExecutionSeed> GetSeeds(TimeMeasurement measurement)
        {
            if (ServerCompatibility.ShouldGetSeedsFromServer(FlowSession))
                return GetSeedsTheOldWay(measurement);

            // This is deferred. Each header's seed workflow is downloaded and run only when the
            // caller enumerates the result, which happens inside seeds.Update.
            return Menus.AllSeededExecutionHeaders.SelectMany(h => GetSeeds(h, measurement));
        }

        private IEnumerable<SharedExecutionSeed> GetSeedsTheOldWay(TimeMeasurement measurement)
        {
            var seeds = CreateRuntimeServerBus().Call((runtimeServer, measure) => runtimeServer.GetSeeds(FlowSession.SittingKey, LanguageCode, session.ExternalCredentials), measurement, false);
            return seeds;
        }

        private IEnumerable<SharedExecutionSeed> GetSeeds(SharedWorkflowHeader header, TimeMeasurement measurement)
        {
            try
            {
                var storedWorkflow = DownloadAndStoreWorkflowIfNeeded(header.Version, measurement);
                // The seed workflow lives inside the downloaded workflow and is matched by
                // version. A missing one throws and is caught below.
                var workflow = storedWorkflow.EmbeddedWorkflows.FirstOrThrow(w => w.Version == header.SeedWorkflowVersionOrEmpty, "Cannot find embedded seed workflow.");

                // When any offline dataset's suitcase cannot be resolved on this device, the seed
                // workflow is not run and the header contributes no seeds.
                if (!CanResolveAllSuitcases(workflow.DefaultLane.OfflineDatasets.Select(d => d.SuitcaseIdentity)))
                    return Enumerable.Empty<SharedExecutionSeed>();

                // The seed workflow runs locally in a throwaway execution context, marked as a
                // seed execution, with a fresh random execution identity and no process.
                var seedWorkflowExecution = new MachineWorkflowExecution(workflow, CreateExecutionContext(workflow.Version, Guid.NewGuid(), null, this, true), new NoNeighborHood(), EmptyTrinketSpace.Instance);

                var result = seedWorkflowExecution.Run(measurement);

                // The seed workflow must leave a table in the seed record member. Any other value
                // makes the cast throw, and the catch below turns that into no seeds for this
                // header.
                var seedTable = (TableTrinket)result[RecordVariable.SeedRecordTableMember];

                var seeds = new List<SharedExecutionSeed>();

                using (var seedReader = seedTable.GetReader())
                {
                    while (seedReader.Read())
                    {
                        var currentRecord = seedReader.ToRecordTrinket(seedTable.FieldNames);
                        // Each row becomes one seed. Its key is the native value of the header's
                        // seed key column, turned into a string, so two rows with the same value
                        // give seeds with the same key.
                        var seed = new SharedExecutionSeed(header, PackedContent<TrinketDictionary>.Create(currentRecord.ToTrinketDictionary(), PackingKit), currentRecord[header.SeedKeyName].ToNativeType().ToString());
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

        public void ReloadSuitcases()
        {
            RootTimeMeasurement.Measure("RELOAD_SUITCASES",
                                        measurement =>
                                        {
                                            var newSuitcases = CreateRuntimeServerBus().Call((r, measure) => r.GetSuitcases(FlowSession.SittingKey, measure), measurement);
                                            suitcases.Update(newSuitcases);
                                        });

            BecomeDirty();
        }

        public void UploadTreasureAndUpdateVault(Guid treasureId, Guid? processIdentity, LocalVault vault)
        {
            RootTimeMeasurement.Measure("UPLOAD_TREASURE", measurement => UploadTreasureAndUpdateVault(treasureId, processIdentity, vault, measurement));
        }

        private void UploadTreasureAndUpdateVault(Guid treasureId, Guid? processIdentity, LocalVault vault, TimeMeasurement measurement)
        {
            // Uploads only treasures that exist locally and are not yet marked as remote, so
            // calling this again for an uploaded treasure sends nothing.
            if (vault.TreasureExists(treasureId) && !vault.ExistsRemotely(treasureId))
            {
                using (var stream = vault.ReadTreasureData(treasureId))
                {
                    CreateRuntimeServerBus().Call((r, measure) => r.PutTreasure(FlowSession.SittingKey, treasureId, processIdentity, s => stream.CopyTo(s), measure), measurement);
                    // Marked remote only after the put returned without throwing. A failed upload
                    // stays unmarked and is sent again on the next call.
                    vault.SetExistsRemotely(treasureId);
                }
            }
        }

        public void TakeBackSitting()
        {
            RootTimeMeasurement.Measure("TAKE_BACK_SITTING", measurement => FlowSession.CreateAuthenticationBus().Call((auth, measure) => auth.TakeSession(FlowSession.SessionKey, FlowSession.SittingKey, measure), measurement));
        }

        public void ValidateSitting(Guid sittingKey)
        {
            RootTimeMeasurement.Measure("TAKE_BACK_SITTING", measurement => FlowSession.CreateAuthenticationBus().Call((auth, measure) => auth.ValidateSitting(FlowSession.SittingKey, measure), measurement));
        }

        public void LogOut()
        {
            RootTimeMeasurement.Measure("LOG_OUT", measurement => FlowSession.CreateAuthenticationBus().Call((auth, measure) => auth.LogOut(FlowSession.SessionKey, FlowSession.SittingKey, measure), measurement));
        }

        public string RequestHelp(DeliverableWorkflowExecution execution, string comment, string errorMessage, string instanceName, string transactionName)
        {
            return RootTimeMeasurement.Measure("REQUEST_HELP", measurement => CreateRuntimeServerBus().Call((r, measure) => r.RequestHelp(FlowSession.SittingKey, new SharedHelpRequest
                                                                                                                                                     {
                                                                                                                                                         DeliverableExecution = PackedContent<DeliverableWorkflowExecution>.Create(execution, PackingKit),
                                                                                                                                                         ExecutionId = execution.ExecutionIdentity,
                                                                                                                                                         HandoverId = execution.HandoverIdentity,
                                                                                                                                                         Login = FlowSession.Login,
                                                                                                                                                         RequestComment = StringAssistant.IsNullOrWhiteSpace(comment) ? string.Empty : comment,
                                                                                                                                                         ResponseComment = string.Empty,
                                                                                                                                                         Workflow = execution.WorkflowIdentity,
                                                                                                                                                         WorkflowName = execution.Workflow.WorkflowName,
                                                                                                                                                         WorkflowVersion = execution.WorkflowVersion,
                                                                                                                                                         ProcessIdentity = execution.ProcessIdentity,
                                                                                                                                                         Status = SharedHelpRequestStatus.New,
                                                                                                                                                         LanguageCode = FlowSession.LanguageCode,
                                                                                                                                                         ErrorMessage = StringAssistant.IsNullOrWhiteSpace(errorMessage) ? String.Empty : errorMessage,
                                                                                                                                                         InstanceName = StringAssistant.IsNullOrWhiteSpace(instanceName) ? String.Empty : instanceName,
                                                                                                                                                         TransactionName = StringAssistant.IsNullOrWhiteSpace(transactionName) ? String.Empty : transactionName
                                                                                                                                                     }, measure), measurement));
        }

        public void DeleteHelp(DeliverableWorkflowExecution execution)
        {
            // Help requests are deleted only on servers with the offline transaction error
            // handling feature. Deletion on session close below has no such check.
            if (this.FlowSession.FlowServerContact.ServerFeatures.HasFeature(FlowFeature.ErrorHandlingOfflineTransactions)) 
            {
                RootTimeMeasurement.Measure("DELETE_HELP", measurement => CreateRuntimeServerBus().Call((r, measure) => r.DeleteHelp(FlowSession.SittingKey, execution.HandoverIdentity, measure), measurement));
            }
        }

        public void DeleteHelpOnSessionClose(Guid handoverId)
        {
            RootTimeMeasurement.Measure("DELETE_HELP_ON_SESSION_CLOSE", measurement => CreateRuntimeServerBus().Call((r, measure) => r.DeleteHelpOnSessionClose(FlowSession.SittingKey, handoverId, measure), measurement));
        }

        private Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties() 
        {
            // This is deferred, so the bucket handover identities are read when the server call
            // serializes them.
            var handoverIdentities = queue.Buckets.Select(x => x.GetTaskHandoverIdentity());

            return RootTimeMeasurement.Measure("GET_HELP_REQUEST_UPDATED_PROPERTIES", measurement => CreateRuntimeServerBus().Call((runtimeServer, measure) => runtimeServer.GetExecutionHelpRequestUpdatedProperties(FlowSession.SittingKey, handoverIdentities, measure), measurement));
        }

        public void UpdateDeviceToken(string token)
        {
            RootTimeMeasurement.Measure("UPDATE_DEVICE_TOKEN", measurement => CreateRuntimeServerBus().Call((r, measure) => r.UpdateDeviceToken(FlowSession.SittingKey, token, measure), measurement, false));
            // The flag is set only when the call returned without throwing, and it is packed with
            // the session.
            IsRegisteredForPushNotifications = true;
        }

        internal PreparedExecution PrepareLocalExecution(Guid workflowIdentity, ITrinketSpace startTrinketSpaceOrNull)
        {
            return RootTimeMeasurement.Measure("START_WORKFLOW", measurement =>
                                                                     {
                                                                         // Each prepare step first clears local storage that
                                                                         // no running root execution, running process or
                                                                         // queued handover still needs.
                                                                         CleanUp();

                                                                         var sharedWorkflowHeader = SharedWorkflowHeaders.FirstOrDefault(wi => wi.Identity == workflowIdentity);

                                                                         if (sharedWorkflowHeader == null)
                                                                             throw new FlowClientUserMessageException(FlowSession.Translations.WorkflowHasBeenRemoved);

                                                                         // The latest version check only happens when
                                                                         // automatic updates are wanted and the device is
                                                                         // online. Offline, the cached header is used as it
                                                                         // stands.
                                                                         if (FlowClient.ClientContext.ConnectivityStatusProvider.ShouldUpdateAutomatically() && FlowClient.ClientContext.ConnectivityStatusProvider.IsOnline())
                                                                         {
                                                                             if (ServerCompatibility.CanAskForLatestWorkflowVersion(FlowSession))
                                                                             {
                                                                                 // Newer servers report the latest version of just
                                                                                 // this workflow. When it differs, the menu header is
                                                                                 // swapped so later lookups see the new version.
                                                                                 var latestSharedWorkflowHeader = CreateRuntimeServerBus().Call((r, measure) => r.GetLatestVersion(SittingKey, workflowIdentity, measure), measurement);
                                                                                 if (latestSharedWorkflowHeader.Version != sharedWorkflowHeader.Version)
                                                                                 {
                                                                                     Menus.UpdateWorkflowHeader(latestSharedWorkflowHeader);
                                                                                     sharedWorkflowHeader = latestSharedWorkflowHeader;
                                                                                 }
                                                                             }
                                                                             else
                                                                             {
                                                                                 // Older servers cannot be asked for one workflow, so
                                                                                 // the whole menu and execution set is reloaded and
                                                                                 // the header is looked up again.
                                                                                 ReloadMenusAndExecutions(measurement);
                                                                                 sharedWorkflowHeader = SharedWorkflowHeaders.FirstOrDefault(wi => wi.Identity == workflowIdentity);
                                                                             }
                                                                         }
                                                                         
                                                                         var sharedTitle = sharedWorkflowHeader.Title.GetTranslationOrNull(LanguageCode);
                                                                         // Workflows are reused per version through the
                                                                         // proxy, so a second start of the same version does
                                                                         // not read and unpack storage again.
                                                                         var workflow = workflowReuseProxy.Get(sharedWorkflowHeader.Version, id => DownloadAndStoreWorkflowIfNeeded(id, measurement));
                                                                         // First throws when the workflow has no entry point
                                                                         // for the user's roles.
                                                                         var firstEntryPoint = workflow.FindUserEntryPoints(SessionContext.UserRoles).First();
                                                                         // Offline running needs both an offline-capable
                                                                         // first lane and an offline-capable client.
                                                                         var canRunOffline = firstEntryPoint.Lane.CanRunOffline && IsOfflineCapable;
                                                                         var processIdentity = StartProcessIfNeeded(workflow, sharedTitle, sharedWorkflowHeader.IconIdentifier, canRunOffline);

                                                                         // The start event goes straight to the server only
                                                                         // for online runs. Offline starts send none. Public
                                                                         // properties are resolved against an empty
                                                                         // dictionary when no start space was given.
                                                                         if (!canRunOffline) RegisterStartWorkflow(workflow.Identity, this.SessionContext.UserIdentity.Login, workflow.PublicProperties.Select((p) => new KeyValuePair<string, string>(p.Name, p.Resolve(startTrinketSpaceOrNull ?? new TrinketDictionary()).ToString())));

                                                                         var execution = new UserWorkflowExecution(firstEntryPoint, this, startTrinketSpaceOrNull ?? new TrinketDictionary(), processIdentity, SessionContext.WorkflowSupplier)
                                                                                             {
                                                                                                 Title = sharedWorkflowHeader.Title
                                                                                             };

                                                                         return new PreparedExecution(execution, processIdentity, sharedTitle, sharedWorkflowHeader.IconIdentifier);
                                                                     });
        }

        internal PreparedSeededExecution PrepareSeededExecution(Guid workflowIdentity, string seedKey)
        {
            return RootTimeMeasurement.Measure("TAKE_SEED", measurement =>
                                                                {
                                                                    CleanUp();
                                                                    var seedInfo = Menus.FindResumableSeedWorkflowOrNull(workflowIdentity, seedKey);

                                                                    if (seedInfo == null)
                                                                        throw new FlowClientUserMessageException(FlowSession.Translations.ExecutionRemovedOrArchived);

                                                                    var seed = seedInfo.ExecutionSeed;
                                                                    var workflow = DownloadAndStoreWorkflowIfNeeded(seed.WorkflowHeader.Version, measurement);

                                                                    // Entry points here are matched against all user
                                                                    // roles of the flow session, while local starts use
                                                                    // the session context roles.
                                                                    var firstEntryPoint = workflow.FindUserEntryPoints(FlowSession.AllUserRoles).First();
                                                                    var canRunOffline = firstEntryPoint.Lane.CanRunOffline && IsOfflineCapable;
                                                                    var processIdentity = StartProcessIfNeeded(workflow, seedInfo.Title, seedInfo.WorkflowHeader.IconIdentifier, canRunOffline);

                                                                    var execution = new UserWorkflowExecution(firstEntryPoint, this, seed.SeedTrinkets, processIdentity, SessionContext.WorkflowSupplier)
                                                                                        {
                                                                                            Title = seed.WorkflowHeader.Title
                                                                                        };

                                                                    return new PreparedSeededExecution(execution, processIdentity, seed, seedInfo.Title);
                                                                });
        }

        internal PreparedPickedUpExecution PrepareHandedOverExecution(Guid handoverIdentity)
        {
            return RootTimeMeasurement.Measure("TAKE_EXECUTION", measurement =>
                                                                     {
                                                                         CleanUp();

                                                                         var handoverInfo = Menus.FindResumableHandedoverWorkflowOrNull(handoverIdentity);

                                                                         if (handoverInfo == null)
                                                                             throw new FlowClientUserMessageException(FlowSession.Translations.ExecutionRemovedOrArchived);

                                                                         var execution = handoverInfo.ExecutionInfo;

                                                                         var packedWorkflowExecution = CreateRuntimeServerBus().Call((runtimeServer, measure) => runtimeServer.PickUpExecution(FlowSession.SittingKey, handoverIdentity, measure), measurement);
                                                                         // The picked-up execution is unpacked with this
                                                                         // session as workflow supplier, the packing kit, the
                                                                         // SQLite platform if present, and a treasurer for
                                                                         // the execution's own identity and process.
                                                                         var workflowExecution = packedWorkflowExecution.Unpack(PackingKit.CreatePackingContext().Push<IWorkflowSupplier>(this).Push(PackingKit).PushIfNotNull(SessionContext.SQLitePlatform).Push(storageManager.CreateTreasurer(execution.Shared.ExecutionIdentity, execution.Shared.ProcessIdentity)));
                                                                         var userWorkflowExecution = workflowExecution.ContinueUserExecution(this, SessionContext.WorkflowSupplier);

                                                                         return new PreparedPickedUpExecution(userWorkflowExecution, execution, handoverInfo.Title);
                                                                     });
        }

        private void FillInboxes()
        {
            // Running seeded executions and fetched seeds are merged and deduplicated by their
            // received job key, and running picked-up executions are added to the server list,
            // before the menus' inboxes are filled.
            Menus.FillAllInboxes(executions.Concat(Jobs.RunningPickedUpExecutions), Jobs.RunningSeededExecutions.Union(seeds, e => ReceivedJobKey.FromSeed(e)));
        }

        private void CleanUp()
        {
            storageManager.Clean(KeeperExecutionIdentities, KeeperProcessIdentities);
        }

        private IEnumerable<Guid> KeeperExecutionIdentities
        {
            // Keeps storage for running root executions and for handovers still waiting in the
            // queue, so queued handovers keep their data until sent.
            get { return Jobs.RunningRootExecutions.Concat(queue.OfType<HandoverQueueItem>().Select(i => i.ExecutionIdentity)); }
        }

        private IEnumerable<Guid> KeeperProcessIdentities
        {
            get { return Jobs.RunningProcesses.Concat(queue.OfType<HandoverQueueItem>().Select(i => i.ProcessIdentity)); }
        }

        internal LocalVault GetVault(Guid executionIdentity, Guid? processIdentity)
        {
            return storageManager.GetVault(executionIdentity, processIdentity);
        }

        internal void HandoverJob(DeliverableWorkflowExecution execution, string title, string icon, bool fromOffline, bool alreadyStarted)
        {
            // The queue gets the negation of fromOffline as its last argument. The same holds for
            // the other enqueue calls in this class.
            queue.Enqueue(new HandoverQueueItem(execution, alreadyStarted, storageManager.CreateTreasurer(execution.ExecutionIdentity, execution.ProcessIdentity), PackingKit), title, icon, !fromOffline);
        }

        internal void FinishHandover(Guid handoverIdentity, string title, string icon, bool fromOffline)
        {
            queue.Enqueue(new FinishHandoverQueueItem(handoverIdentity), title, icon, !fromOffline);
        }

        internal void StartProcess(Guid processIdentity, Guid workflowVersion, string title, string icon, bool fromOffline)
        {
            queue.Enqueue(new StartProcessQueueItem(processIdentity, workflowVersion), title, icon, !fromOffline);
        }

        /// <summary>
        /// Only multi-user workflows get a process. Its start is queued under a new random
        /// identity. Single-user workflows get null.
        /// </summary>
        private Guid? StartProcessIfNeeded(Workflow workflow, string title, string icon, bool fromOffline)
        {
            Guid? processIdentity = null;
            if (workflow.IsMultiUser)
            {
                processIdentity = Guid.NewGuid();
                StartProcess(processIdentity.Value, workflow.Version, title, icon, fromOffline);
            }
            return processIdentity;
        }

        private Workflow DownloadAndStoreWorkflowIfNeeded(Guid workflowVersion, TimeMeasurement parentMeasurement)
        {
            string workflowData = null;

            // Workflows are stored as raw serialized data per version and unpacked again on every
            // call.
            if (!WorkflowStorage.ContainsWorkflow(workflowVersion))
            {
                // A workflow that was never downloaded cannot be fetched offline. This message is
                // shown to the user.
                if (!FlowClient.ClientContext.ConnectivityStatusProvider.IsOnline())
                    throw new FlowClientUserMessageException("Cannot start this workflow in offline mode, because it hasn't been downloaded!");

                workflowData = CreateRuntimeServerBus().Call((r, measure) => r.GetSerializedWorkflow(FlowSession.SittingKey, workflowVersion, measure), parentMeasurement).Data;

                WorkflowStorage.AddWorkflow(workflowVersion, workflowData);
            }
            else workflowData = WorkflowStorage.GetWorkflow(workflowVersion);

            var workflow = PackingKit.ReadAndUnpack<Workflow>(workflowData);

            return workflow;
        }

        internal RuntimeClientState ToState()
        {
            return new RuntimeClientState(FlowClient, FlowSession.FlowServerContact, FlowSession, this);
        }

        /// <summary>
        /// The two mappings are inverses of each other. Any value not listed throws
        /// NotSupportedException.
        /// </summary>
        public static WorkflowClientTypes ToWorkflowClientType(SharedClientType clientType)
        {
            switch (clientType)
            {
                case SharedClientType.Android:
                    return WorkflowClientTypes.Android;
                case SharedClientType.CE:
                    return WorkflowClientTypes.WindowsCE;
                case SharedClientType.Designer:
                    return WorkflowClientTypes.Designer;
                case SharedClientType.iOS:
                    return WorkflowClientTypes.iOS;
                case SharedClientType.Machine:
                    return WorkflowClientTypes.Machine;
                case SharedClientType.Portal:
                    return WorkflowClientTypes.Portal;
                case SharedClientType.Web:
                    return WorkflowClientTypes.Web;
                case SharedClientType.TestBench:
                    return WorkflowClientTypes.TestBench;
                case SharedClientType.UniversalWindows:
                    return WorkflowClientTypes.UniversalWindows;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }

        public static SharedClientType ToSharedClientType(WorkflowClientTypes clientType)
        {
            switch (clientType)
            {
                case WorkflowClientTypes.Android:
                    return SharedClientType.Android;
                case WorkflowClientTypes.Designer:
                    return SharedClientType.Designer;
                case WorkflowClientTypes.iOS:
                    return SharedClientType.iOS;
                case WorkflowClientTypes.Machine:
                    return SharedClientType.Machine;
                case WorkflowClientTypes.Portal:
                    return SharedClientType.Portal;
                case WorkflowClientTypes.Web:
                    return SharedClientType.Web;
                case WorkflowClientTypes.WindowsCE:
                    return SharedClientType.CE;
                case WorkflowClientTypes.TestBench:
                    return SharedClientType.TestBench;
                case WorkflowClientTypes.UniversalWindows:
                    return SharedClientType.UniversalWindows;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }

        /// <summary>
        /// Every size not listed throws NotSupportedException.
        /// </summary>
        public static SharedClientSize ToSharedClientSize(WorkflowClientSizes clientSize)
        {
            switch (clientSize)
            {
                case WorkflowClientSizes.Small:
                    return SharedClientSize.Small;
                case WorkflowClientSizes.Large:
                    return SharedClientSize.Large;
                case WorkflowClientSizes.None:
                    return SharedClientSize.None;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }

        #region SERIALIZATION

        public PackingContainer Pack(PackingContext context)
        {
            // Menus are packed only as their configurations and rebuilt when unpacked. Executions
            // and seeds are packed as their shared forms.
            return new Packed.PackedRuntimeSession
            {
                MenuConfigurations = this.menuConfigurations,
                IsRegisteredForPushNotifications = IsRegisteredForPushNotifications,
                SessionQueue = Packer.Pack(queue, context),
                RunningJobs = Packer.Pack(Jobs, context),
                Suitcases = Packer.Pack(suitcases, context),
                ExecutionInfos = this.ExecutionInfos.Select(e => e.Shared).ToList(),
                ExecutionSeeds = this.ExecutionSeeds.Select(e => e.Shared).ToList(),
                HelpRequestStatuses = this.helpRequestStatuses
            };
        }

        /// <summary>
        /// Chains to the plain constructor first, which builds a fresh queue, jobs, suitcases and
        /// empty menus, and then overwrites them from the packed state. The session, its SQLite
        /// platform and the suitcase storage coordinator are pushed onto the context before
        /// anything is unpacked, so nested packed items can resolve them from the context while
        /// they are rebuilt.
        /// </summary>
        public RuntimeSession(Packed.PackedRuntimeSession packed, PackingContext context) : this(context.Peek<FlowSession>())
        {
            context.Push(this);
            context.PushIfNotNull(SessionContext.SQLitePlatform);
            context.Push(storageManager.SuitcaseStorageCoordinator);

            this.menuConfigurations = packed.MenuConfigurations;
            this.IsRegisteredForPushNotifications = packed.IsRegisteredForPushNotifications;
            // A packed session with no queue gets an empty one, so Queue is never null after
            // unpacking. Suitcases below fall back the same way.
            this.queue = Unpacker.Unpack<RuntimeSessionQueue>(packed.SessionQueue, context) ?? new RuntimeSessionQueue(this);
            this.Jobs = Unpacker.Unpack<JobStateContainer, IJobEnvironment>(packed.RunningJobs, context, new RuntimeSessionJobEnvironment(this));
            // Menus are not packed. They are rebuilt from the stored menu configurations, and they
            // must exist before FillInboxes runs at the end.
            this.Menus = WorkflowMenuCollection.Create(this.menuConfigurations, this);
            this.suitcases = Unpacker.Unpack<SuitcaseCollection>(packed.Suitcases, context) ?? new SuitcaseCollection(this, storageManager.SuitcaseStorageCoordinator);

            // Seeds and executions are restored only when the packed lists exist. They must be in
            // place before FillInboxes, which spreads them over the menus just built.
            packed.ExecutionSeeds.IfExists(x => seeds.Update(x));
            packed.ExecutionInfos.IfExists(x => executions.Update(x));

            FillInboxes();
        }

        public IEnumerable<NamedTrinket> Execute(IExecutionContext context, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName, ITrinketSpace arguments, TimeMeasurement measurement)
        {
            // Treasures referenced by the arguments are uploaded before the connector task call,
            // so the server already holds every treasure the arguments point to.
            var treasures = arguments.AsTrinketEnumerable().SelectMany(t => t.FindTreasures());
            var localVault = GetVault(context.RootExecutionIdentity, context.ProcessIdentity);

            foreach (var treasure in treasures) UploadTreasureAndUpdateVault(treasure.Identity, context.ProcessIdentity, localVault);

            return CreateRuntimeServerBus().Call((r, measure) =>
                                                     {
                                                         return r.ExecuteConnectorTask(
                                                             this.FlowSession.SittingKey,
                                                             workflowIdentity, workflowVersion, connectorTaskId,
                                                             PackedContent<TrinketDictionary>.Create(arguments.ToTrinketDictionary(), PackingKit), this.FlowSession.GetExternalSystemPasswordOrNull(connectorName),
                                                             context.RootExecutionIdentity, context.ProcessIdentity,
                                                             context.PreferTreasureTablesFromServer,
                                                             IsSQLiteEnabled(workflowVersion) && SessionContext.ClientKit.SQLitePlatform != null,
                                                             measure);
                                                     }, measurement).Unpack(PackingKit, c => { c.Push(context.Treasurer); c.PushIfNotNull(this.SessionContext.SQLitePlatform); }).ToNamedTrinkets();
        }

        public Workflow SupplyWorkflow(Guid version)
        {
            return RootTimeMeasurement.Measure("SUPPLY_WORKFLOW", measurement => DownloadAndStoreWorkflowIfNeeded(version, measurement));
        }

        public IExecutionContext CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier)
        {
            return CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, false);
        }

        private ITableTrinketFactory CreateTableTrinketFactory(ITreasurer treasurer, bool sqliteEnabled)
        {
            // SQLite table trinkets need all three to hold: the workflow enables them, this client
            // has the feature, and the server has it too. Otherwise the table factory gets no
            // SQLite platform.
            var useSqlite = sqliteEnabled && FeatureSet.Local.HasFeature(FlowFeature.SQLiteTableTrinkets) && FlowSession.FlowServerContact.ServerFeatures.HasFeature(FlowFeature.SQLiteTableTrinkets);
            return TableTrinketFactory.StoreOnDiskFactory(treasurer, new PackingKit(this.SessionContext.Formatter, this.SessionContext.Writer, this.SessionContext.TypeResolver), useSqlite ? SessionContext.ClientKit.SQLitePlatform : null);
        }

        private bool IsSQLiteEnabled(Guid workflowVersion)
        {
            // A version missing from the menu headers counts as SQLite disabled.
            return this.Menus.AllWorkflowHeaders.FirstOrDefault(h => h.Version == workflowVersion).Return(h => h.UseSQLiteTables, false);
        }

        /// <summary>
        /// Always returns an empty identity, whatever the version.
        /// </summary>
        public Guid GetApplicationPackageId(Guid workflowVersion)
        {
            return Guid.Empty;
        }

        public IExecutionContext CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool isSeedWorkflowExecution)
        {
            var treasurer = storageManager.CreateTreasurer(executionIdentity, processIdentity);

            return new ExecutionContext(executionIdentity, processIdentity, SessionContext,
                workflowSupplier,
                this, this, this, this,
                new RuntimeSessionSuitcaseResolver(this),
                storageManager.CreateExecutionStateStorage(executionIdentity), treasurer,
                CreateTableTrinketFactory(treasurer, IsSQLiteEnabled(workflowVersion)),
                CommonTrinkets.Create(new FlowSessionEnvironmentInformationSupplier(session)),
                RuntimeSession.ToWorkflowClientType(this.FlowClient.ClientContext.ClientType),
                this.FlowClient.ClientContext.IsOfflineCapable,
                false,
                !isSeedWorkflowExecution,
                executionIdentity,
                null);
        }

        #region ICheckpointTracker Members
        public void ReportCheckpoint(Guid workflowIdentity, string title, string detailText)
        {
            var checkpoint = new SharedCheckpoint { Title = title, DetailText = detailText, WorkflowIdentity = workflowIdentity };

            try
            {
                RootTimeMeasurement.Measure("REPORT_CHECKPOINT", measurement => CreateRuntimeServerBus().Call((r, measure) => r.ReportCheckpoint(FlowSession.SittingKey, checkpoint, measure), measurement));
            }
            catch { } //Some clients will remove the contact if a timeout occurs (Offline Servers)
        }
        #endregion

        public void RegisterLogPoint(Guid executionIdentity, Guid workflowIdentity, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane)
        {
            var job = Jobs.GetActiveJob(executionIdentity);
            // The time stamp is the device's local time at registration, not the time of sending.
            var logPoint = new SharedLogPoint { Name = name, TimeStamp = DateTime.Now, Data = variables.ToArray() };

            if (job.ProcessIdentity.HasValue) //don't do it as offline queue process as it has not been started and an error will be traced 
            {
                queue.Enqueue(new LogPointQueueItem(job.ProcessIdentity.Value, workflowIdentity, logPoint), job.Title, job.Icon, !fromOfflineLane);
            }
            else //register directly (usually at install offline queue)
            {
                RootTimeMeasurement.Measure("REGISTER_LOGPOINT", measurement => CreateRuntimeServerBus().Call((r, measure) => r.RegisterLogPoint(FlowSession.SittingKey, workflowIdentity, logPoint, measure), measurement));
            }
        }

        public void RegisterStartWorkflow(Guid workflowIdentifier, string user, IEnumerable<KeyValuePair<string, string>> variables)
        {
            RootTimeMeasurement.Measure(measurement =>
            {
                try
                {
                    // The event's time stamp is the device's local time at the call.
                    CreateRuntimeServerBus().Call((r, measure) => r.RegisterStartWorkflowEvent(FlowSession.SittingKey, workflowIdentifier, new SharedWorkflowEvent { TimeStamp = DateTime.Now, ExecutingUser = user, Variables = variables }, measure), measurement);
                }
                catch
                {
                    //Doesn't matter ! It is used for statistical purposes only
                }
            });
        }

        public void RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string user, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity)
        {
            RootTimeMeasurement.Measure(measurement =>
            {
                try
                {
                    CreateRuntimeServerBus()
                        .Call(
                            (r, measure) =>
                            r.RegisterEndWorkflowEvent(FlowSession.SittingKey, workflowIdentifier,
                                                       new SharedWorkflowEvent
                                                           {
                                                               TimeStamp = DateTime.Now,
                                                               ExecutingUser = user,
                                                               Variables = variables,
                                                               StartTime = startTime,
                                                               ProcessIdentity = processIdentity
                                                           }, measure), measurement);
                }
                catch
                {
                    //Doesn't matter ! It is used for statistical purposes only
                }
            });
        }

        private IEnumerable<ParallelTrackInfo> GetQueuedParallelTracks(Guid executionGroupKey)
        {
            var lang = this.SessionContext.LanguageCode;
            // Only queued handovers with a matching group key count. Handovers without a group key
            // are skipped.
            return queue.OfType<HandoverQueueItem>().Where(h => h.ExecutionGroupKey.HasValue && h.ExecutionGroupKey.Value == executionGroupKey).Select(h => h.ToTrackInfo(lang)).ToArray();
        }

        public IEnumerable<ParallelTrackInfo> GetParallelTrackStatuses(Guid groupKey)
        {
            return RootTimeMeasurement.Measure("REFRESH_HOLD_STATUS", measurement => GetParallelTrackStatuses(groupKey, measurement));
        }

        private IEnumerable<ParallelTrackInfo> GetParallelTrackStatuses(Guid groupKey, TimeMeasurement measurement)
        {
            // This is an iterator, so nothing runs until it is enumerated. Locally queued
            // handovers of the group come first, and the server is asked only once the caller
            // enumerates past them.
            foreach (var queuedTrack in GetQueuedParallelTracks(groupKey)) yield return queuedTrack;

            var executionInfos = CreateRuntimeServerBus().Call((r, measure) => r.GetExecutionGroupStatus(this.FlowSession.SittingKey, groupKey, measure), measurement);

            foreach (var result in executionInfos.QueryResult.Select(e => e.ToParallelTrackInfo(SessionContext.LanguageCode))) yield return result;
        }

        public bool TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity, out ITrinketSpace trinkets)
        {
            // The join is allowed only when every track in the group is either this execution or
            // completed. Because All stops at the first failing track, the server status call can
            // be skipped when a queued local track blocks the join. A group with no tracks at all
            // also passes.
            if (GetParallelTrackStatuses(groupKey).All(t => t.ExecutionIdentity == executionIdentity || t.Status == ParallelTrackInfo.ParallelTrackStatus.Completed))
            {
                trinkets = RootTimeMeasurement.Measure("JOIN_TRACKS", measurement =>
                                                                          {
                                                                              var result = CreateRuntimeServerBus().Call((r, measure) => r.JoinExecutionTracks(FlowSession.SittingKey, groupKey, executionIdentity, measure), measurement);
                                                                              var executionContext = PackingKit.CreatePackingContext().Push<IWorkflowSupplier>(this).PushIfNotNull(SessionContext.SQLitePlatform).Push(storageManager.CreateTreasurer(executionIdentity, processIdentity));
                                                                              // The joined execution is unpacked with a treasurer
                                                                              // for this execution and process, so the returned
                                                                              // trinkets can reach their stored treasures.
                                                                              var workflowExecution = executionContext.ReadAndUnpack<JoinedWorkflowExecution>(result.Data);

                                                                              return workflowExecution.Trinkets;
                                                                          });

                return true;
            }
            // When the join is not possible, trinkets is null and nothing is sent to the server.
            trinkets = null;
            return false;
        }

        public Guid CreateUniqueExecutionIdentity()
        {
            // Identities are random, so no check against existing executions is made.
            return Guid.NewGuid();
        }
        #endregion
    }

}
