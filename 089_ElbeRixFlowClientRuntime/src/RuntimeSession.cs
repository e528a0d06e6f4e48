/*
 * Part of the runtime session that loads workflow definitions, packs and restores session state,
 * runs server connector tasks and builds execution contexts. A workflow is first read from local
 * storage. If it is absent it is downloaded, either over a direct HTTPS request or, for the web
 * client, through the session channel. It is then unpacked with the session's packing kit. Packing
 * and JSON writing emit the same seven parts, and the private constructor restores them: it first
 * reads the persisted queue and suitcases, then replaces them with packed ones only when those are
 * non-empty. Connector calls upload every found treasure to the vault before the call and retry
 * once after a session restore.
 */
using ElbeRix.Flow.Client.Runtime.TypeConverters;
using ElbeRix.Flow.Client.Runtime.JobState;
using ElbeRix.Flow.Client.Runtime.Packed;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = ElbeRix.Flow.Engine.Context.ExecutionContext;

namespace ElbeRix.Flow.Client.Runtime
{
    public partial class RuntimeSession : IConnectorTaskExecutor, IWorkflowSupplier, ICanBePacked, ICanCreateExecutionContexts, ICheckpointTracker, IParallelTrackDispatcher, IEventReceiver, ITypeConvertable, ITokenSupplier
    {
        /// <summary>
        /// Only multi-user workflows get a process: a fresh Guid is generated and StartProcess is
        /// awaited before it is returned. Single-user workflows return null, so callers must treat
        /// null as "no process".
        /// </summary>
        private async Task<Guid?> StartProcessIfNeeded(Workflow workflow, string title, string icon, bool fromOffline)
        {
            Guid? processIdentity = null;

            if (workflow.IsMultiUser)
            {
                processIdentity = Guid.NewGuid();

                await StartProcess(processIdentity.Value, workflow.Version, title, icon, fromOffline);
            }

            return processIdentity;
        }

        /// <summary>
        /// Stores the downloaded text without returning it; when storage already holds this
        /// version, nothing is fetched and nothing is written.
        /// </summary>
        private Task EnsureDownloaded(Guid workflowVersion)
        {
            return DownloadWorkflowIfNeeded(workflowVersion, async data => await WorkflowStorage.AddWorkflow(workflowVersion, data));
        }

        /// <summary>
        /// Fetches only when force is set or storage lacks the version, so onDownload is never
        /// invoked for an already stored workflow unless forced. Being offline throws a user
        /// message before any request is made. The callback alone decides where the text ends up.
        /// </summary>
        private async Task DownloadWorkflowIfNeeded(Guid workflowVersion, Func<string, Task> onDownload, bool force = false)
        {
            if (force || !WorkflowStorage.ContainsWorkflow(workflowVersion))
            {
                if (!FlowClient.ClientContext.ConnectivityStatusProvider.IsOnline())
                {
                    throw new FlowClientUserMessageException("Cannot start this workflow in offline mode.");
                }

                // The fetch is timed under RootTimeMeasurement; whichever branch runs, its
                // returned string becomes data.
                string data = await RootTimeMeasurement.MeasureAsync(async (tm) =>
                {
                    // The web client sends all its calls through the channel's injected HTTP client
                    // (in a browser, fetch takes no decompression setting and drops the Cookie header).
                    if (FlowClient.ClientContext.ClientType == SharedClientType.Web)
                    {
                        return await GetSerializedWorkflow(workflowVersion, tm);
                    }

                    // The handler decompresses gzip responses itself, so ReadAsStringAsync below
                    // receives plain text for a gzip reply.
                    using (HttpClientHandler handler = new HttpClientHandler
                    {
                        AutomaticDecompression = DecompressionMethods.GZip
                    })
                    {
                        using (HttpClient client = new HttpClient(handler))
                        {
                            // The version is put into the path through ToIdentityString, against
                            // the configured Flow hostname.
                            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, $"https://{FlowClient.FlowHostname}/Download/Workflow/{workflowVersion.ToIdentityString()}");

                            request.Headers.TryAddWithoutValidation("Accept-Encoding", "gzip,deflate");
                            // The cookie carries the current session id and language, so the
                            // server ties the download to this session. TryAddWithoutValidation
                            // adds the header text as given, without format checks.
                            request.Headers.TryAddWithoutValidation("Cookie", $"sid={session.SessionId};flow=FlowClient;fs_client_lang={session.LanguageCode};fs_client_assettype=mobile");

                            HttpResponseMessage response = await client.SendAsync(request);
                            // The body is read below only if HandleBadClientResponseGracefully
                            // returns instead of throwing.
                            if (!response.IsSuccessStatusCode)
                            {
                                await FlowClient.HandleBadClientResponseGracefully(response);
                            }

                            return await response.Content.ReadAsStringAsync();
                        }
                    }
                });

                // The callback runs after the measured download has finished, so storage time is
                // not included in the measurement.
                await onDownload.Invoke(data);
            }
        }

        /// <summary>
        /// Produces the workflow text in one of three ways: freshly downloaded (set by the
        /// callback), already stored (read below), or, if reading the stored copy throws
        /// ProgrammerSanityException, downloaded again with force, which overwrites storage.
        /// </summary>
        private async Task<string> GetWorkflowDataAsync(Guid workflowVersion)
        {
            string? data = null;

            await DownloadWorkflowIfNeeded(workflowVersion, async workflowData =>
            {
                await WorkflowStorage.AddWorkflow(workflowVersion, workflowData);
                data = workflowData;
            });

            // Null here means the callback never ran, i.e. storage already contained this version.
            if (data == null)
            {
                try
                {
                    data = await WorkflowStorage.GetWorkflow(workflowVersion);
                }
                catch (ProgrammerSanityException)
                {
                    // A forced download still requires being online; offline it throws the user
                    // message instead of returning data.
                    await DownloadWorkflowIfNeeded(workflowVersion, async workflowData =>
                    {
                        await WorkflowStorage.AddWorkflow(workflowVersion, workflowData);
                        data = workflowData;
                    }, force: true);
                }
            }

            return data;
        }

        /// <summary>
        /// Fast path used when supplying workflows: a direct storage read. Any exception from that
        /// read falls back to the download-capable path above.
        /// </summary>
        private async ValueTask<string> GetWorkflowData(Guid workflowVersion)
        {
            try
            {
                return await WorkflowStorage.GetWorkflow(workflowVersion);
            }
            catch
            {
                return await GetWorkflowDataAsync(workflowVersion);
            }
        }

        private async Task<Workflow> GetWorkflowAsync(Guid workflowVersion)
        {
            // The PackingKit property is read once, before the await, so this same kit instance
            // unpacks the data even if the property changes meanwhile.
            IPackingKit kit = PackingKit;

            string data = await GetWorkflowDataAsync(workflowVersion);

            return await kit.ReadAndUnpackAsync<Workflow>(data);
        }

        /// <summary>
        /// Same as GetWorkflowAsync but tries storage first, so the common stored case skips the
        /// existence check and download logic.
        /// </summary>
        private async ValueTask<Workflow> GetWorkflow(Guid workflowVersion)
        {
            IPackingKit kit = PackingKit;

            string data = await GetWorkflowData(workflowVersion);

            return await kit.ReadAndUnpackAsync<Workflow>(data);
        }

        public RuntimeClientState ToState()
        {
            // Each participant is wrapped with ToMaybe, so the state object receives the client,
            // server contact, flow session and this session as optional values.
            return new RuntimeClientState(this.FlowClient.ToMaybe(), FlowSession.FlowServerContact.ToMaybe(), this.FlowSession.ToMaybe(), this.ToMaybe());
        }

        /// <summary>
        /// Maps each of the ten shared client types to its workflow counterpart, e.g. Ios to
        /// ApplePhone; any other value throws NotSupportedException.
        /// </summary>
        public static WorkflowClientTypes ToWorkflowClientType(SharedClientType clientType)
        {
            switch (clientType)
            {
                case SharedClientType.Android:
                    return WorkflowClientTypes.AndroidPhone;
                case SharedClientType.Ios:
                    return WorkflowClientTypes.ApplePhone;
                case SharedClientType.Web:
                    return WorkflowClientTypes.Web;
                case SharedClientType.Pocket:
                    return WorkflowClientTypes.Pocket;
                case SharedClientType.RemoteScan:
                    return WorkflowClientTypes.RemoteScan;
                case SharedClientType.Pda:
                    return WorkflowClientTypes.Pda;
                case SharedClientType.Desktop:
                    return WorkflowClientTypes.Desktop;
                case SharedClientType.WindowsPhone:
                    return WorkflowClientTypes.WindowsPhone;
                case SharedClientType.BarcodeScanner:
                    return WorkflowClientTypes.BarcodeScanner;
                case SharedClientType.Portal:
                    return WorkflowClientTypes.Portal;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }
        /// <summary>
        /// Inverse of ToWorkflowClientType over the same ten members, e.g. ApplePhone back to Ios;
        /// unmatched values throw.
        /// </summary>
        public static SharedClientType ToSharedClientType(WorkflowClientTypes clientType)
        {
            switch (clientType)
            {
                case WorkflowClientTypes.AndroidPhone:
                    return SharedClientType.Android;
                case WorkflowClientTypes.Pocket:
                    return SharedClientType.Pocket;
                case WorkflowClientTypes.Desktop:
                    return SharedClientType.Desktop;
                case WorkflowClientTypes.Pda:
                    return SharedClientType.Pda;
                case WorkflowClientTypes.ApplePhone:
                    return SharedClientType.Ios;
                case WorkflowClientTypes.RemoteScan:
                    return SharedClientType.RemoteScan;
                case WorkflowClientTypes.Web:
                    return SharedClientType.Web;
                case WorkflowClientTypes.WindowsPhone:
                    return SharedClientType.WindowsPhone;
                case WorkflowClientTypes.BarcodeScanner:
                    return SharedClientType.BarcodeScanner;
                case WorkflowClientTypes.Portal:
                    return SharedClientType.Portal;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }
        /// <summary>
        /// Only Phone, Tablet and Desktop are mapped; anything else throws NotSupportedException.
        /// </summary>
        public static SharedClientSize ToSharedClientSize(WorkflowClientSizes clientSize)
        {
            switch(clientSize)
            {
                case WorkflowClientSizes.Phone:
                    return SharedClientSize.Phone;
                case WorkflowClientSizes.Tablet:
                    return SharedClientSize.Tablet;
                case WorkflowClientSizes.Desktop:
                    return SharedClientSize.Desktop;
                default:
                    throw new NotSupportedException("Value not supported.");
            }
        }
        private IEnumerable<ParallelTrackInfo> GetQueuedParallelTracks(Guid executionGroupKey)
        {
            string lang = SessionContext.LanguageCode;
            // Only handover items whose group key is set and equal to the given key are kept;
            // items without a key are never matched. ToArray materialises the result, so later
            // queue changes do not alter it and the language captured above is used for every
            // item.
            return queue.OfType<HandoverQueueItem>().Where(h => h.ExecutionGroupKey.HasValue && h.ExecutionGroupKey.Value == executionGroupKey).Select(h => h.ToTrackInfo(lang)).ToArray();
        }

        /// <summary>
        /// The queue is packed through a fresh RuntimeSessionQueue wrapping this session. Execution
        /// infos and seeds are reduced to their Shared parts; the private constructor below
        /// reverses this.
        /// </summary>
        public PackingContainer Pack(PackingContext context)
        {
            return new PackedRuntimeSession
            {
                MenuConfigurations = menuConfigurations,
                IsRegisteredForPushNotifications = IsRegisteredForPushNotifications,
                SessionQueue = Packer.Pack(new RuntimeSessionQueue(this, PackingKit), context),
                RunningJobs = Packer.Pack(Jobs, context),
                Suitcases = Packer.Pack(suitcases, context),
                ExecutionInfos = ExecutionInfos.Select(e => e.Shared).ToList(),
                ExecutionSeeds = ExecutionSeeds.Select(e => e.Shared).ToList()
            };
        }

        /// <summary>
        /// Chains to the FlowSession constructor using the session peeked from the context, so a
        /// FlowSession must already be on the context.
        /// </summary>
        private RuntimeSession(PackedRuntimeSession packed, PackingContext context) : this(context.Peek<FlowSession>())
        {
            // A constructor cannot await, so each async read is run through BlockableTask and
            // waited synchronously. Reading storage first means queue and suitcases are set even
            // when the packed data holds none.
            queue = BlockableTask.Run(async () => await RuntimeSessionQueue.Read(this, storageManager.QueueReader(), PackingKit)).GetAwaiter().GetResult();
            suitcases = BlockableTask.Run(async () => await SuitcaseCollection.Read(storageManager.SuitcasesReader(), this, storageManager.SuitcaseStorageCoordinator, PackingKit, storageManager.SuitcasesWriter())).GetAwaiter().GetResult();

            // These objects go on the context before any Unpack call below, so they are available
            // while nested data is read.
            context.Push<RuntimeSession>(this);
            context.PushIfNotNull(SessionContext.SQLitePlatform);
            context.Push<SuitcaseStorageCoordinator>(storageManager.SuitcaseStorageCoordinator);

            menuConfigurations = (List<SharedMenuConfiguration>)packed.MenuConfigurations;
            IsRegisteredForPushNotifications = (bool)packed.IsRegisteredForPushNotifications;

            RuntimeSessionQueue? unpackedQueue = Unpacker.Unpack<RuntimeSessionQueue>(packed.SessionQueue, context);
            // A null or empty packed queue leaves the queue read from storage in place; a
            // non-empty one replaces it and is saved at once so storage matches memory.
            if (unpackedQueue?.Any() == true)
            {
                this.queue = unpackedQueue;

                BlockableTask.Run(async () => await this.queue.Save()).GetAwaiter().GetResult();
            }

            // Jobs are unpacked with a job environment bound to this session.
            Jobs = Unpacker.Unpack<JobStateContainer, IJobEnvironment>(packed.RunningJobs, context, new RuntimeSessionJobEnvironment(this));
            // Built after menuConfigurations is assigned above, since the menus are derived from
            // it.
            Menus = CreateMenuCollections(menuConfigurations);

            SuitcaseCollection? unpackedSuitcases = Unpacker.Unpack<SuitcaseCollection>(packed.Suitcases, context);
            // Same rule as the queue: packed suitcases replace the stored ones only when at least
            // one exists, and are then saved.
            if (unpackedSuitcases != null && unpackedSuitcases.Suitcases.Any())
            {
                this.suitcases = unpackedSuitcases;

                BlockableTask.Run(async () => await this.suitcases.Save()).GetAwaiter().GetResult();
            }

            // Seeds and executions are updated only when the packed value exists; a missing value
            // leaves the stored ones untouched.
            packed.ExecutionSeeds.IfExists(x =>
            {
                BlockableTask.Run(async () => await seeds.Update(x)).GetAwaiter().GetResult();
            });

            packed.ExecutionInfos.IfExists(x =>
            {
                BlockableTask.Run(async () => await executions.Update(x)).GetAwaiter().GetResult();
            });

            // Runs last, after all state is restored, so the inboxes are filled from the restored
            // queue and executions; the constructor blocks until it finishes.
            Task.Run(async () =>
            {
                // Prime the inboxes
                await FillInboxes();
            }).GetAwaiter().GetResult();
        }

        public async ValueTask WriteToJson(IJsonWriter writer, PackingContext context)
        {
            // Writes the same parts as Pack under the converter's property names, so
            // RuntimeSessionTypeConverter can read them back.
            writer.WriteSerializedObject(RuntimeSessionTypeConverter.MENU_CONFIGURATIONS_NAME, menuConfigurations, context);
            writer.WriteBoolProperty(RuntimeSessionTypeConverter.IS_REGISTERED_FOR_PUSH_NOTIFICATIONS_NAME, IsRegisteredForPushNotifications);
            await writer.WriteKnownObjectAsync(RuntimeSessionTypeConverter.QUEUE_NAME, new RuntimeSessionQueue(this, PackingKit), context);
            await writer.WriteKnownObjectAsync(RuntimeSessionTypeConverter.JOBS_NAME, Jobs, context);
            await writer.WriteKnownObjectAsync(RuntimeSessionTypeConverter.SUITCASES_NAME, suitcases, context);
            writer.WriteSerializedObject(RuntimeSessionTypeConverter.SEEDS_NAME, ExecutionSeeds.Select(e => e.Shared).ToList(), context);
            writer.WriteSerializedObject(RuntimeSessionTypeConverter.EXECUTIONS_NAME, ExecutionInfos.Select(e => e.Shared).ToList(), context);
        }

        public string? ProxyUrlOrNull { get; set; }
        public HashSet<string>? ProxyExternalsOrNull { get; set; }
        /// <summary>
        /// Flow: collect treasures from all argument trinkets, upload each into the vault for this
        /// root execution and process, pack the arguments, call the server, then unpack the result
        /// with the execution's treasurer available.
        /// </summary>
        public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext context, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName, string designerLabel, ITrinketSpace arguments, CancellationToken cancellationToken)
        {
            IAsyncEnumerable<Trinket> trinkets = arguments.AsTrinketEnumerable();
            IAsyncEnumerable<Treasure> treasures = trinkets.SelectMany(t => t.FindTreasures());
            LocalVault vault = await GetVault(context.RootExecutionIdentity, context.ProcessIdentity);

            // Uploads happen one at a time, and cancellation is checked between treasures through
            // WithCancellation.
            await foreach (Treasure treasure in treasures.WithCancellation(cancellationToken))
            {
                await UploadTreasureAndUpdateVault(treasure.Identity, context.ProcessIdentity, vault, this.StorageManager.SuitcaseStorageCoordinator);
            }

            // ShouldUseLegacyFormat decides from the flow session which packed format the server
            // is sent.
            string packedArguments = await PackingKit.PackAndWrite(await arguments.ToTrinketDictionary(), ServerCompatibility.ShouldUseLegacyFormat(FlowSession));

            PackedContent content = new PackedContent(packedArguments);
            // The context carries the execution's treasurer and, if present, the SQLite platform
            // for unpacking the result. It is disposed in the finally block whether the call
            // succeeds or throws.
            PackingContext packingContext = PackingKit.CreatePackingContext();

            packingContext.Push(context.Treasurer);
            packingContext.PushIfNotNull(SessionContext.SQLitePlatform);

            // The inner await yields the measured TrinketDictionary; the outer await completes its
            // conversion to named trinkets.
            return await (await RootTimeMeasurement.MeasureAsync(async tm =>
            {
                TrinketDictionary unpackedResult;

                try
                {
                    string result;
                    try
                    {
                        result = await session.CallConnectorTask(workflowIdentity, workflowVersion, connectorTaskId, content, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        // Connectivity is only checked after a failed call. Offline, the original
                        // exception is replaced by a user-facing message.
                        if (!FlowClient.ClientContext.ConnectivityStatusProvider.IsOnline())
                        {
                            throw new FlowClientUserMessageException("Kan connector niet uitvoeren omdat de applicatie geen connectie met het internet heeft.");
                        }
                        else
                        {
                            if (!session.Client.HasSessionRecoveryLogic)
                            {
                                // Without recovery logic the original exception is rethrown with
                                // its stack intact.
                                throw;
                            }

                            try
                            {
                                await session.TryRestoreSession();
                            }
                            catch (FailureException)
                            {
                                // A failed restore is reported as a user-facing message rather
                                // than as the FailureException itself.
                                throw new FlowClientUserMessageException("Kan connector niet uitvoeren omdat het niet gelukt is om met de server te communiceren. Dit kan ook het gevolg zijn van een netwerkprobleem.");
                            }

                            // Only one retry is made; an exception here propagates out of the
                            // method.
                            result = await session.CallConnectorTask(workflowIdentity, workflowVersion, connectorTaskId, content);
                        }
                    }

                    unpackedResult = await PackingKit.ReadAndUnpackAsync<TrinketDictionary>(result, packingContext);
                }
                finally
                {
                    packingContext.Dispose();
                }

                return unpackedResult;
            })).ToNamedTrinkets();
        }

        public ValueTask<Workflow> SupplyWorkflowAsync(Guid version)
        {
            // Uses the storage-first path, so supplying an already stored workflow needs no
            // network.
            return GetWorkflow(version);
        }

        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause)
        {
            // Convenience overload: not a seed execution.
            return CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, false, applicationPackageId, preventUserGoBack, preventUserToPause);
        }

        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause)
        {
            // Convenience overload: not a seed execution and Guid.Empty as the application package
            // id.
            return CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, false, Guid.Empty, preventUserGoBack, preventUserToPause);
        }

        private ITableTrinketFactory CreateTableTrinketFactory(ITreasurer treasurer, bool sqliteEnabled)
        {
            // The SQLite platform is passed only when the workflow enables SQLite tables;
            // otherwise the factory receives null.
            ISQLitePlatform? platform = sqliteEnabled ? SessionContext.ClientKit.SQLitePlatform : null;

            return TableTrinketFactory.StoreOnDiskFactory(treasurer, new PackingKit(SessionContext.Formatter, SessionContext.Writer, SessionContext.TypeResolver, FlowClientRuntimeContextTypeConverters.DefaultResolver), platform);
        }

        private bool IsSQLiteEnabled(Guid workflowVersion)
        {
            // A version not found among the menu workflow headers counts as SQLite disabled,
            // through the false fallback passed to Return.
            return Menus.AllWorkflowHeaders.FirstOrDefault(h => h.Version == workflowVersion).Return(h => h.UseSQLiteTables, false);
        }

        public async ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool isSeedWorkflowExecution, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause)
        {
            // One treasurer is created per execution and shared by the context and the table
            // factory, so table trinkets and the context use the same treasure store.
            ITreasurer treasurer = await storageManager.CreateTreasurer(executionIdentity, processIdentity);
            // This session is passed into several collaborator slots of the context.
            // HasPendingOfflineHandovers is passed as a delegate, so it is evaluated when called,
            // not when the context is created.
            return new ExecutionContext(executionIdentity, processIdentity, SessionContext, workflowSupplier, this, new DataNodeExecutor(), this, this, this, new RuntimeSessionSuitcaseResolver(this), storageManager.CreateExecutionStateStorage(executionIdentity), treasurer, CreateTableTrinketFactory(treasurer, this.IsSQLiteEnabled(workflowVersion)), CommonTrinkets.Create(new FlowSessionEnvironmentInformationSupplier(session, this, applicationPackageId)), ToWorkflowClientType(FlowClient.ClientContext.ClientType), FlowClient.ClientContext.IsOfflineCapable, false, !isSeedWorkflowExecution, executionIdentity, null, pid => HasPendingOfflineHandovers(pid), new TreasureCleaner(storageManager), preventUserGoBack, preventUserToPause, new UsedTrinketsFinder());
        }
    }
}
