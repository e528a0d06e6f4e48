/*
 * Stores a workflow client's data in local SQLite tables (server address, the signed-in session,
 * MDM settings, workflow definitions and infos, executions, deferred, completed and prefetched
 * tasks, collapsed categories) and talks to the server's REST API with one shared JSON serializer.
 * The constructor must finish first, because it creates the tables and loads the server address
 * that every URL is built from. An execution is loaded through proxyExecution, advanced against a
 * workflow fetched through a one-entry cache, and then written back with its ExecutionInfo row,
 * after which an ExecutionInfoMessage is published. Going offline prefetches data for
 * offline-capable workflows, while going online or signing in replays the deferred tasks against
 * the server. Every REST call goes through MakeRequestFor, which retries, and DoMakeRequestFor,
 * which turns server error 500 bodies into exceptions that carry the server's message.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Rest;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Core.Helpers;
using ElbeRix.Flow.Client.Core.JsonTables;
using ElbeRix.Flow.Client.Core.Messages;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Client.Core.Extensions;
using ElbeRix.Flow.Client.Core.Proxy;
using ElbeRix.Flow.Client.Core.Workflows.Trinkets;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Execution;
using ElbeRix.Workflow.Steps;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using File = Java.IO.File;
using ElbeRix.Common.Log;
using ElbeRix.Common.DependencyInjection;

namespace ElbeRix.Flow.Client.Core.Services
{
    public class FlowClientService : IFlowClientService
    {
        /// <summary>
        /// Json.NET binder for the shared serializer. When writing, it records only the full type
        /// name with no assembly. When reading, it first tries Type.GetType and then searches every
        /// loaded assembly, taking the first type that matches.
        /// </summary>
        public class TypeNameSerializationBinder : SerializationBinder
        {
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                // With a null assembly name, the $type value holds only the namespace-qualified
                // type name, so stored JSON can be read back whichever loaded assembly declares
                // the type.
                assemblyName = null;
                typeName = serializedType.FullName;
            }

            /// <summary>
            /// The assemblyName argument is ignored. If no loaded assembly declares typeName, the
            /// method returns null.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // the workflow's control factories and trinkets are 125's (ElbeRix.Workflow), no longer in this assembly
                return Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            }
        }

        /// <summary>
        /// Adapter that gives the MvvmCross REST client the same serializer settings (Auto type
        /// names, ignored reference loops and the binder above) that this service uses for its own
        /// stored JSON.
        /// </summary>
        private class JsonSerializerConverter : IMvxJsonConverter, IMvxTextSerializer
        {
            private readonly JsonSerializer serializer;

            public JsonSerializerConverter(JsonSerializer serializer)
            {
                this.serializer = serializer;
            }

            public T DeserializeObject<T>(string inputText)
            {
                return JsonSerializerEx.Deserialize<T>(serializer, inputText);
            }

            public string SerializeObject(object toSerialise)
            {
                return JsonSerializerEx.Serialize<object>(serializer, toSerialise);
            }

            public object DeserializeObject(Type type, string inputText)
            {
                return JsonSerializerEx.Deserialize(serializer, inputText, type);
            }
        }

        /// <summary>
        /// Name of the file catalog that holds files downloaded for prefetched data.
        /// DeleteOrphanExecutionFiles skips it, and DeletePrefetchFiles removes it.
        /// </summary>
        private const string PREFETCH_CATALOG_NAME = "PREFETCH";

        /// <summary>
        /// Its JsonConverterProvider is replaced in the constructor so that request and response
        /// bodies use the shared serializer.
        /// </summary>
        private readonly AndroidJsonRestClient restClient = new AndroidJsonRestClient();
        private readonly IFlowDatabaseService databaseService;
        private readonly IMvxMessenger messenger;
        /// <summary>
        /// Loads, inserts and updates executions in the database using the shared serializer. Its
        /// cache is cleared after execution rows are deleted.
        /// </summary>
        private readonly ProxyWorkflowExecution proxyExecution;
        /// <summary>
        /// One-entry cache holding the last workflow definition loaded, matched by Guid. It is
        /// written by GetWorkflow and DownloadWorkflow, whose continuations can run on pool threads
        /// after ConfigureAwait(false).
        /// </summary>
        private volatile Workflow.Workflow cachedWorkflow = null;
        /// <summary>
        /// Written into the Configuration row only when that table is empty on first construction.
        /// </summary>
        private string defaultServerAddress = "";
        /// <summary>
        /// In-memory copy of the persisted server address. Every REST URL in this class is built
        /// from it.
        /// </summary>
        private string serverAddress;
        /// <summary>
        /// TypeNameHandling.Auto writes $type only where the runtime type differs from the declared
        /// one, so polymorphic workflows, trinkets and tasks survive a round trip. Workflows,
        /// trinkets, deferred tasks and REST bodies use this instance, while ExecutionInfo rows are
        /// mostly written with JsonConvert defaults.
        /// </summary>
        private readonly JsonSerializer serializer = new JsonSerializer()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Binder = new TypeNameSerializationBinder(),
        };

        /// <summary>
        /// Blocks on Wait() until every table exists and serverAddress is loaded, so the other
        /// members can assume the schema and a Configuration row are present.
        /// </summary>
        public FlowClientService(IMvxMessenger messenger, IFlowDatabaseService databaseService)
        {
            this.messenger = messenger;
            this.databaseService = databaseService;

            this.proxyExecution = new ProxyWorkflowExecution(this.serializer);
            this.restClient.JsonConverterProvider = () => new JsonSerializerConverter(this.serializer);

            this.databaseService.Run(connection =>
            {
                connection.CreateTable<JsonPrefetchedWorkflowTask>();
                connection.CreateTable<JsonDeferredWorkflowTask>();
                connection.CreateTable<JsonCompletedWorkflowTask>();
                connection.CreateTable<JsonWorkflowExecutionInfo>();
                connection.CreateTable<JsonWorkflowExecution>();
                connection.CreateTable<JsonWorkflowInfo>();
                connection.CreateTable<JsonWorkflow>();
                connection.CreateTable<WorkflowTaskInfo>();
                connection.CreateTable<JsonTables.State>();
                connection.CreateTable<JsonTables.WorkflowCategory>();
                connection.CreateTable<JsonTables.Configuration>();
                connection.CreateTable<JsonTables.OldLanguage>();
                connection.CreateTable<JsonTables.MDMConfiguration>();
                // Seeds a Configuration row on first run. Both the ServerAddress setter and the
                // read below call First(), which needs at least one row.
                if (!connection.Table<JsonTables.Configuration>().Any())
                {
                    connection.Insert(new JsonTables.Configuration()
                    {
                        ServerAddress = defaultServerAddress,
                    });
                }
                // Reads the first Configuration row, which is the one the ServerAddress setter
                // later updates.
                serverAddress = connection.Table<Configuration>().First().ServerAddress;
            }).Wait();
        }

        // ---------------------------------------------------------------------
        // FLOW CONFIGURATION
        // ---------------------------------------------------------------------


        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                // The in-memory value changes first. The row is then updated synchronously, so the
                // new address is stored before the setter returns.
                serverAddress = value;
                databaseService.Run(connection =>
                {
                    var configuration = connection.Table<JsonTables.Configuration>().First();
                    configuration.ServerAddress = value;
                    connection.Update(configuration);
                }).Wait();
            }
        }

        // ---------------------------------------------------------------------
        // CONTROL FLOW COMMUNICATION
        // ---------------------------------------------------------------------

        public Task<bool> HasSavedState()
        {
            // True when a State row exists. GetSavedState throws when this is false.
            return databaseService.Run(connection =>
            {
                return connection.Table<JsonTables.State>().Any();
            });
        }

        /// <summary>
        /// Rebuilds a Session from the stored State row. The second tuple item is the offline flag,
        /// the inverse of IsOnline. Guid.Parse throws if the stored token is not a valid Guid.
        /// </summary>
        public async Task<Tuple<Session, bool>> GetSavedState()
        {
            var state = await ReadStateOrNull() ?? throw new Exception("No saved state. Check the HasSavedState property first.");
            return new Tuple<Session, bool>(
                new Session
                {
                    Environment = state.Environment,
                    UserName = state.UserName,
                    Language = state.Language,
                    Token = Guid.Parse(state.Token),
                    SystemUsers = JsonConvert.DeserializeObject<Dictionary<string, string>>(state.JsonSystemUsers, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
                    UserCustomProperties = JsonConvert.DeserializeObject<Dictionary<string, CustomProperty>>(state.JsonUserCustomProperties ?? "", new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
                    EnvironmentCustomProperties = JsonConvert.DeserializeObject<Dictionary<string, CustomProperty>>(state.JsonEnvironmentCustomProperties ?? "", new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
                },
                !state.IsOnline);
        }

        /// <summary>
        /// State holds at most one row, because SaveState always deletes every row before
        /// inserting. This returns that row, or null when no one is signed in.
        /// </summary>
        private Task<JsonTables.State> ReadStateOrNull()
        {
            return databaseService.Run(connection =>
            {
                return connection.Table<JsonTables.State>().FirstOrDefault();
            });
        }

        /// <summary>
        /// Replaces the stored state. Passing null leaves the table empty, which is how Logout
        /// signs the user out.
        /// </summary>
        private async Task SaveState(JsonTables.State state)
        {
            await databaseService.Run(connection =>
            {
                connection.DeleteAll<JsonTables.State>();
                if (state != null)
                {
                    connection.Insert(state);
                }
            });
        }

        /// <summary>
        /// Read-modify-write of the single State row. Because it throws when no state exists,
        /// GoOnline and GoOffline can only finish for a signed-in user.
        /// </summary>
        private async Task ChangeAndSaveOfflineState(bool offline)
        {
            var state = await ReadStateOrNull();
            if (state != null)
            {
                state.IsOnline = !offline;
                await SaveState(state);
            }
            else
            {
                throw new Exception("State has disappeared.");
            }
        }


        /// MDM CONFIGURATION

        public Task<bool> HasMDMConfiguration()
        {
            // True when an MDM configuration row exists. Check this before calling
            // ReadMDMConfiguration.
            return databaseService.Run(connection =>
            {
                return connection.Table<JsonTables.MDMConfiguration>().Any();
            });
        }

        /// <summary>
        /// Keeps at most one MDM row, because the table is cleared before the new values are
        /// inserted.
        /// </summary>
        public async Task SaveMDMConfiguration(string server, string userName, string language, string environment)
        {
            await databaseService.Run(connection =>
            {
                // clear out the MDM config if any - only save one at a time
                connection.DeleteAll<JsonTables.MDMConfiguration>();

                // save the MDM config
                JsonTables.MDMConfiguration config = new JsonTables.MDMConfiguration
                {
                    Server = server,
                    UserName = userName,
                    Language = language,
                    Environment = environment,
                };

                connection.Insert(config);
            });
        }

        /// <summary>
        /// Maps the stored MDM row to fixed keys and adds a HasMDMConfiguration flag set to "true".
        /// When no row exists, mdm is null and reading its members throws, so HasMDMConfiguration
        /// must be true first.
        /// </summary>
        public async Task<Dictionary<String, String>> ReadMDMConfiguration()
        {
            JsonTables.MDMConfiguration mdm = await databaseService.Run(connection =>
            {
                // assume there is one and only one entry, if any
                return connection.Table<JsonTables.MDMConfiguration>().FirstOrDefault();
            });

            return new Dictionary<string, string>
            {
                { "FlowServer",  mdm.Server },
                { "FlowUser", mdm.UserName },
                { "FlowEnvironment", mdm.Environment },
                { "FlowLanguage", mdm.Language },
                { "HasMDMConfiguration", "true" },
            };
        }

        // ---------------------------------------------------------------------
        // ORCHESTRATION
        // ---------------------------------------------------------------------

        public OnlineTaskScheduler CreateOnlineTaskScheduler(Session session, bool allowOfflineData)
        {
            // The online scheduler gets this service and the database service, so it can call back
            // into server requests and can use offline data when allowOfflineData is set.
            return new OnlineTaskScheduler(session, this, databaseService, allowOfflineData);
        }

        public OfflineTaskScheduler CreateOfflineTaskScheduler(Session session)
        {
            // The offline scheduler works only from the database and the session.
            // BeginWorkflowTask uses it to resolve arguments locally.
            return new OfflineTaskScheduler(databaseService, session);
        }

        // ---------------------------------------------------------------------
        // AUTHENTICATION
        // ---------------------------------------------------------------------

        public async Task<Session> Authenticate(string userName, string environment, string languageCode, List<Credential> credentials)
        {
            // POSTs the credentials as a JSON body, with the user, environment and language in the
            // query string. With retry 5, MakeRequestFor tries up to six times.
            var result = await MakeRequestFor<Session>(
                new MvxJsonRestRequest<IEnumerable<Credential>>(
                    $"{serverAddress}/api/Authentication/Authenticate2?userName={userName}&environment={environment}&languageCode={languageCode}",
                    "POST",
                    "application/json")
                {
                    Body = credentials,
					JsonConverterProvider = restClient.JsonConverterProvider,
                },
                retry: 5);

            // The session is persisted before syncing, so GetSavedState and the file transfer
            // methods, which read the token from State, already work while deferred tasks replay.
            await SaveState(new JsonTables.State()
            {
                Token = result.Token.ToString(),
                UserName = result.UserName,
                Environment = result.Environment,
                Language = result.Language,
                IsOnline = true, // NB: This can never be changed other way because Authentication is only called on intrusive changes.
                JsonSystemUsers = JsonConvert.SerializeObject(result.SystemUsers, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
                JsonUserCustomProperties = JsonConvert.SerializeObject(result.UserCustomProperties, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
                JsonEnvironmentCustomProperties = JsonConvert.SerializeObject(result.EnvironmentCustomProperties, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }),
            });

            // Deferred tasks recorded offline for this user and environment are sent with the new
            // session's token. A sync failure propagates, but the saved state stays.
            await SyncPendingTransactions(result);

            return result;
        }

        public async Task Logout(Guid token)
        {
            // Stays empty when no state is saved, and then no OldLanguage row is written below.
            var language = string.Empty;

            if (await HasSavedState())
            {
                var result = await GetSavedState();
                language = result.Item1.Language;
            }

            // Records the language of the ending session in the single-row OldLanguage table.
            // DownloadWorkflowInfos compares the next session's language with it to decide whether
            // cached infos can be reused.
            await databaseService.Run(connection =>
            {
                connection.DeleteAll<JsonTables.OldLanguage>();
                var oldLanguage = new JsonTables.OldLanguage() { Language = language };
                // Only a non-blank language is stored. Otherwise the table stays empty, and
                // DownloadWorkflowInfos then compares against an empty stored language.
                if (!string.IsNullOrWhiteSpace(language))
                    connection.Insert(oldLanguage);
            });

            // Clears the State row, so HasSavedState returns false afterwards.
            await SaveState(null);
		}

		public Task<IEnumerable<Credential>> GetCredentials(string userName, string environment)
		{
			// Unauthenticated GET, sent without a Token header, for the credentials the sign-in
			// form needs for this user and environment.
			return MakeRequestFor<IEnumerable<Credential>>(new MvxRestRequest($"{serverAddress}/api/Authentication/GetCredentials2?userName={userName}&environment={environment}", "GET", "application/json"));
		}

        public Task<IEnumerable<EnvironmentInfo>> GetEnvironmentInfos()
        {
            // Unauthenticated GET through the retrying request path. TryConnection sends the same
            // request with no retries.
            var request = new MvxRestRequest($"{serverAddress}/api/Environments/GetInfo2", "GET", "application/json");
            return MakeRequestFor<IEnumerable<EnvironmentInfo>>(request);
        }

        public async Task<byte[]> GetLogotypePng(string fileName)
        {
            // Uses a plain HttpClient, so none of the retry or server-message handling in
            // MakeRequestFor applies. GetByteArrayAsync throws on a non-success status.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                return await httpClient.GetByteArrayAsync($"{serverAddress}/Content/Custom/{fileName}");
            }
        }

        // ---------------------------------------------------------------------
        // WORKFLOW TASKS HANDLING
        // ---------------------------------------------------------------------
        public Stream GetRemoteFile(string fileId)
        {
            // Blocks on the state read. The Token header comes from the stored State row, not from
            // a Session, so a signed-in user is required.
            var state = ReadStateOrNull().Result;
            if (state == null)
            {
                throw new Exception("No state.");
            }

            var customHeaders = new Dictionary<string, string>
            {
                {
                    "Token", state.Token
                }
            };

            // Returns the download stream from the REST client. The caller owns the stream and
            // must dispose it.
            return restClient.MakeRequestForDownloadStream(new Uri($"{serverAddress}/api/WorkflowTask/GetFile?fileId={fileId}"), customHeaders);
        }

        public async Task<Stream> GetRemoteFileAsync(string fileId)
        {
            // Same as GetRemoteFile, but awaits the state read and the download instead of
            // blocking.
            var state = await ReadStateOrNull();
            if (state == null)
            {
                throw new Exception("No state.");
            }

            var customHeaders = new Dictionary<string, string>
            {
                {
                    "Token", state.Token
                }
            };

            return await restClient.MakeRequestForDownloadStreamAsync(new Uri($"{serverAddress}/api/WorkflowTask/GetFile?fileId={fileId}"), customHeaders);
        }

        /// <summary>
        /// POSTs the raw file bytes to PutFile under the given id with the stored token. The
        /// server's JSON reply is deserialized into the StoredBinaryStreamTrinket that replaces the
        /// offline file in a record.
        /// </summary>
        private async Task<StoredBinaryStreamTrinket> UploadFile(Stream stream, string fileId)
        {
            var state = ReadStateOrNull().Result;
            if (state == null)
            {
                throw new Exception("No state.");
            }

            WebRequest request = WebRequest.Create(serverAddress + "/api/WorkflowTask/PutFile?fileId=" + fileId);
            request.Method = "POST";
            request.Headers.Add("Token", state.Token);

            // The request body is written and flushed before GetResponseAsync is called, which
            // sends the request. The reply is read inside the same using block.
            using (Stream requestStream = await request.GetRequestStreamAsync())
            {
                await stream.CopyToAsync(requestStream);
                await requestStream.FlushAsync();

                var response = await request.GetResponseAsync();
                using (Stream responseStream = response.GetResponseStream())
                using (var reader = new StreamReader(responseStream))
                {
                    var output = await reader.ReadToEndAsync();
                    // Deserialized with the shared serializer, so type names in the reply resolve
                    // through TypeNameSerializationBinder.
                    return JsonSerializerEx.Deserialize<StoredBinaryStreamTrinket>(serializer, output);
                }
            }
        }

        public void DeletePrefetchFiles()
        {
            // Deletes the whole catalog of files that DownloadFilesFirst saved during GoOffline.
            Mvx.Resolve<IFileService>().DeleteCatalog(PREFETCH_CATALOG_NAME);
        }

        /// <summary>
        /// Execution files live in catalogs named after the execution Guid. A catalog is deleted
        /// when it is not PREFETCH and matches no JsonWorkflowExecutionInfo row of any user. For
        /// example, catalogs {PREFETCH, A, B} with info rows {A} leave only B to delete.
        /// </summary>
        public async Task DeleteOrphanExecutionFiles()
        {
            var fileService = Mvx.Resolve<IFileService>();
            await databaseService.Run(async connection =>
            {
                // ToList runs the table query once. The Contains checks below then run in memory
                // over those Guids.
                var executions = connection.Table<ElbeRix.Flow.Client.Core.JsonTables.JsonWorkflowExecutionInfo>().ToList().Select(e => e.Guid);
                foreach (var catalog in fileService.GetCatalogs().Where(c => c != PREFETCH_CATALOG_NAME && !executions.Contains(c)))
                {
                    fileService.DeleteCatalog(catalog);
                }
            });
        }

        /// <summary>
        /// Removes orphan execution files, then decides whether this user's cached infos can be
        /// returned without downloading them again.
        /// </summary>
        public async Task<IEnumerable<WorkflowInfo>> DownloadWorkflowInfos(Session session)
        {
            await DeleteOrphanExecutionFiles();

            return await databaseService.Run(
                async connection =>
                {
                    var oldInfos = connection.Table<JsonWorkflowInfo>().Where(x => x.UserName == session.UserName && x.Environment == session.Environment).ToList();

                    var oldLanguage = "";
                    if (connection.Table<JsonTables.OldLanguage>().Any())
                        oldLanguage = connection.Table<JsonTables.OldLanguage>().First().Language;

                    // Cached infos are reused only when the session language equals the one saved
                    // at the last logout. Otherwise the code skips the Guid check and downloads
                    // everything.
                    if (oldLanguage == session.Language)
                    {
                        // Fetches only the Guids of the workflows the server offers this session.
                        // This is a smaller request than GetInfo2.
                        var guids = await MakeRequestFor<IEnumerable<Guid>>(
                            new MvxRestRequest($"{serverAddress}/api/Workflows/GetGuids2", "GET", "application/json"),
                            session.Token);

                        // the locally stored infos are still up to date
                        if (guids.ToList().OrderBy(x => x).SequenceEqual(oldInfos.Select(x => Guid.Parse(x.Guid)).OrderBy(x => x)))
                        {
                            // Each stored info is deserialized on its own Task.Run, and
                            // Task.WhenAll returns them in stored row order.
                            return await Task.WhenAll(oldInfos.Select(x => Task.Run(() => JsonSerializerEx.Deserialize<WorkflowInfo>(serializer, x.WorkflowInfo))));
                        }
                    }

                    // Reached when the language changed or the Guid sets differ.
                    return await DownloadNewWorkFlowInfos(session, connection, oldInfos);
                });
        }


        /// <summary>
        /// Replaces this user's and environment's info rows with the server's list. It then drops
        /// the prefetched tasks and stored definition of any workflow that has no info row left for
        /// anyone.
        /// </summary>
        private async Task<WorkflowInfo[]> DownloadNewWorkFlowInfos(Session session, ISQLiteConnection connection, List<JsonWorkflowInfo> oldInfos)
        {
            // This first read is overwritten below before it is used. Only the re-read taken after
            // the inserts is used.
            var currentAllInfos = connection.Table<JsonWorkflowInfo>().ToList();

            // Sent before any row is deleted, so a failed request leaves the cached infos as they
            // were.
            var infos = await MakeRequestFor<IEnumerable<WorkflowInfo>>(
                new MvxRestRequest($"{serverAddress}/api/Workflows/GetInfo2", "GET", "application/json"),
                session.Token);
            var newInfos = infos.ToList();
            foreach (var oldInfo in oldInfos)
            {
                connection.Delete(oldInfo);
            }
            foreach (var newInfo in newInfos)
            {
                connection.Insert(new JsonWorkflowInfo
                {
                    Path = newInfo.Path,
                    Guid = newInfo.Guid.ToString(),
                    WorkflowInfo = JsonSerializerEx.Serialize(serializer, newInfo),
                    UserName = session.UserName,
                    Environment = session.Environment,
                });
            }

            // -------------------------------------------------------------
            // for all local infos, which are not received from the server
            // -------------------------------------------------------------
            currentAllInfos = connection.Table<JsonWorkflowInfo>().ToList();
            // Matches against every user's rows. A workflow still listed for another user or
            // environment keeps its prefetched data and definition. For example, old {A, B}, new
            // {A} and B listed nowhere else: B's prefetched tasks and JsonWorkflow row are
            // deleted.
            foreach (var jsonWorkflowInfo in oldInfos.Where(x => currentAllInfos.All(y => x.Guid != y.Guid)))
            {
                // delete all prefetched task
                foreach (var prefetchedWorkflowTask in connection.Table<JsonPrefetchedWorkflowTask>().Where(x => x.WorkflowGuid == jsonWorkflowInfo.Guid))
                {
                    connection.Delete(prefetchedWorkflowTask);
                }

                // delete workflow
                var jsonWorkflow = connection.Table<JsonWorkflow>().FirstOrDefault(x => x.Guid == jsonWorkflowInfo.Guid);
                if (jsonWorkflow != null)
                    connection.Delete(jsonWorkflow);
            }

            // Returns the server list, not the rows just written.
            return newInfos.ToArray();
        }

        public async Task<IEnumerable<WorkflowInfo>> GetWorkflowInfos(Session session)
        {
            return await databaseService.Run(
                connection =>
                {
                    // Reads only local rows and makes no network call. The rows are filtered by
                    // user and environment in memory after ToList.
                    return (from jsonWorkflowInfo in connection.Table<JsonWorkflowInfo>().ToList().Where(x => x.UserName == session.UserName && x.Environment == session.Environment)
                            select JsonSerializerEx.Deserialize<WorkflowInfo>(serializer, jsonWorkflowInfo.WorkflowInfo)).ToList();
                });
        }

        public async Task<IEnumerable<ExecutionInfo>> GetExecutionsInfos(Session session)
        {
            return await databaseService.Run(
                connection =>
                {
                    // ExecutionInfo rows are written with JsonConvert defaults, so they are read
                    // back the same way rather than with the type-aware serializer.
                    return (from jsonWorkflowExecutionInfo in connection.Table<JsonWorkflowExecutionInfo>().ToList().Where(x => x.UserName == session.UserName && x.Environment == session.Environment)
                            select JsonConvert.DeserializeObject<ExecutionInfo>(jsonWorkflowExecutionInfo.ExecutionInfo)).ToList();
                });
        }

        public async Task<ExecutionInfo> Start(Session session, WorkflowInfo workflowInfo, Dictionary<string, string> values)
        {
            using (new MethodCallLog("FlowClientService.Start"))
            {
                // Looks the workflow up by path in this user's infos and may download it.
                // ConfigureAwait(false) lets the rest of Start continue off the caller's context.
                var workflow = await GetWorkflow(session, workflowInfo.Path).ConfigureAwait(false);
                var state = await ReadStateOrNull();
                // The stored state is passed to the new execution as well as the session.
                var execution = proxyExecution.Create(session, workflow, values, state);

                // The "siblings" trinket is told to exclude this execution and to expect the
                // workflow's public variable names. The list is empty when the workflow declares
                // none.
                execution.InsertTrinket("siblings", new ExecutionDataTrinketProxy()
                {
                    ExcludedExecutionGuid = execution.Guid,
                    ExpectedFields = workflow.PublicVariableDefinitions != null ? workflow.PublicVariableDefinitions.Select(v => v.Name).ToList() : new List<string>(),
                    WorkflowPath = workflowInfo.Path,
                });


                // Created and LastAccessed use local time. SupportsOfflineMode is true only when
                // the workflow supports it and a stored state exists and is offline. For example,
                // an offline-capable workflow started while online records false.
                var info = new ExecutionInfo
                {
                    Guid = execution.Guid,
                    Created = DateTime.Now,
                    DisplayName = execution.DisplayName,
                    LastAccessed = DateTime.Now,
                    Status = ExecutionInfo.ExecutionStatus.Created,
                    WorkflowGuid = workflowInfo.Guid.ToString(),
                    WorkflowDescription = workflowInfo.Description,
                    WorkflowName = workflowInfo.Title,
                    SupportsOfflineMode = workflowInfo.SupportsOfflineMode && state != null && !state.IsOnline,
                    AllowAnonymousExecution = workflowInfo.AllowAnonymousExecution,
                    IconStringName = workflowInfo.IconStringName,
                    BackgroundColor = workflowInfo.BackgroundColor,
                    WorkflowInfo = workflowInfo,
                    AutoLoop = workflow.AutoLoop
                };

                await databaseService.Run(connection =>
                {
                    // The execution row and its info row are written in one transaction, so
                    // neither can exist without the other.
                    connection.RunInTransaction(() =>
                    {
                        proxyExecution.Insert(connection, session, execution);

                        connection.Insert(new JsonWorkflowExecutionInfo
                        {
                            Guid = execution.Guid.ToString(),
                            UserName = session.UserName,
                            Environment = session.Environment,
                            ExecutionInfo = JsonConvert.SerializeObject(info),
                        });

                        // Published inside the transaction callback, so subscribers are notified
                        // before the commit completes.
                        messenger.Publish(new ExecutionInfoMessage(this, info));
                    });
                });

                // setup the log infos for the new execution
                NcResolver.ContextLogInfo.WorkFlowId = workflow.Guid;
                // The log context is set only after the execution is persisted. Later log entries
                // are tagged with this workflow and execution.
                NcResolver.ContextLogInfo.ExecutionId = execution.Guid;

                return info;
            }
        }

        /// <summary>
        /// Marks the execution Canceled. When it has no deferred tasks for this user and
        /// environment, its task, execution and task-info rows are deleted and TasksStatus becomes
        /// None. Otherwise the data is kept and TasksStatus becomes Deffered. The info row itself
        /// always remains.
        /// </summary>
        public Task Cancel(Session session, Guid executionGuid)
        {
            return databaseService.Run(connection =>
            {
                // FirstOrDefault returns null for an unknown execution, and the next line then
                // throws.
                var infoJson = connection.Table<JsonWorkflowExecutionInfo>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
                var info = JsonConvert.DeserializeObject<ExecutionInfo>(infoJson.ExecutionInfo);
                info.LastAccessed = DateTime.Now;
                info.Status = ExecutionInfo.ExecutionStatus.Canceled;

                var executionGuidStr = executionGuid.ToString();

                // HasDeferredTasks filters by the session's user and environment as well as the
                // execution, and blocks on its own database call.
                if (!HasDeferredTasks(session, executionGuid))
                {
                    info.TasksStatus = ExecutionInfo.TaskStatus.None;
                    foreach (var jsonDeferredWorkflowTask in connection.Table<JsonDeferredWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonDeferredWorkflowTask);
                    }

                    foreach (var jsonCompletedWorkflowTask in connection.Table<JsonCompletedWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonCompletedWorkflowTask);
                    }

                    foreach (var jsonWorkflowExecution in connection.Table<JsonWorkflowExecution>().Where(x => x.Guid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowExecution);
                    }

                    foreach (var jsonWorkflowTaskInfo in connection.Table<WorkflowTaskInfo>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowTaskInfo);
                    }
                }
                else
                {
                    info.TasksStatus = ExecutionInfo.TaskStatus.Deffered;
                }

                // Written back in both branches and published, so the execution stays listed with
                // its new status.
                infoJson.ExecutionInfo = JsonConvert.SerializeObject(info);
                connection.Update(infoJson);

                messenger.Publish(new ExecutionInfoMessage(this, info));
            });
        }

        /// <summary>
        /// Replays the stored execution against its workflow, then refreshes only LastAccessed and
        /// DisplayName. The status fields are left unchanged. The return value is the int produced
        /// by ReplayAsync.
        /// </summary>
        public async Task<int> Replay(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid)
        {
            WorkflowExecution execution = null;
            await databaseService.Run(connection =>
            {
                // Assigned inside the callback. Awaiting Run ensures execution is set before it is
                // used below.
                execution = proxyExecution.Load(connection, executionGuid);
            });
            var workflow = await GetWorkflow(session, execution.WorkflowGuid);

            var moveNext = await execution.ReplayAsync(workflow, listener, workflowTaskScheduler).ConfigureAwait(false);

            await databaseService.Run(connection =>
            {
                var infoJson = connection.Table<JsonWorkflowExecutionInfo>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
                var info = JsonConvert.DeserializeObject<ExecutionInfo>(infoJson.ExecutionInfo);
                info.LastAccessed = DateTime.Now;
                info.DisplayName = execution.DisplayName;

                infoJson.ExecutionInfo = JsonConvert.SerializeObject(info);
                connection.Update(infoJson);

                proxyExecution.Update(connection, execution);

                messenger.Publish(new ExecutionInfoMessage(this, info));
            }).ConfigureAwait(false);

            return moveNext;
        }

        /// <summary>
        /// Move to next step
        /// </summary>
        public async Task<int> MoveNext(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid, Dictionary<string, Trinket> values)
        {
            WorkflowExecution execution = null;
            // Loads the execution fresh from the database on every call. Only the workflow
            // definition is cached.
            await databaseService.Run(connection =>
            {
                execution = proxyExecution.Load(connection, executionGuid);
            });

            // To be able to parallelize calls within MoveNext.
            execution.Trinkets.CommitFunc = () =>
            {
                // Installed before the step runs, so step code can persist the trinkets through
                // proxyExecution while MoveNextAsync is still running, instead of waiting for the
                // update at the end.
                return databaseService.Run(connection =>
                {
                    proxyExecution.Update(connection, execution);
                });
            };

            var workflow = await GetWorkflow(session, execution.WorkflowGuid);
            // The values are passed as a new dictionary built with ToDictionary. When the argument
            // is null, null is passed.
            var moveNext = await execution.MoveNextAsync(workflow, listener, workflowTaskScheduler, values != null ? values.ToDictionary(x => x.Key, x => x.Value) : null).ConfigureAwait(false);

            await databaseService.Run(connection =>
            {
                var infoJson = connection.Table<JsonWorkflowExecutionInfo>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
                var info = JsonConvert.DeserializeObject<ExecutionInfo>(infoJson.ExecutionInfo);
                info.LastAccessed = DateTime.Now;
                info.PublicValues = execution.PublicValues;
                info.DisplayName = execution.DisplayName;

                // Status rules: while deferred rows exist for this execution, TasksStatus is
                // Deffered and Status becomes RanToCompletion only at the end. Without deferred
                // rows, the end gives RanToCompletion and None. Otherwise Status is Running and
                // TasksStatus keeps its previous value.
                if (connection.Table<JsonDeferredWorkflowTask>().Any(x => x.ExecutionGuid == executionGuid.ToString()))
                {
                    info.TasksStatus = ExecutionInfo.TaskStatus.Deffered;
                    if (execution.EndOfWorkflow)
                    {
                        info.Status = ExecutionInfo.ExecutionStatus.RanToCompletion;
                    }
                }
                else if (execution.EndOfWorkflow)
                {
                    info.Status = ExecutionInfo.ExecutionStatus.RanToCompletion;
                    info.TasksStatus = ExecutionInfo.TaskStatus.None;
                }
                else
                {
                    info.Status = ExecutionInfo.ExecutionStatus.Running;
                }

                infoJson.ExecutionInfo = JsonConvert.SerializeObject(info);
                connection.Update(infoJson);

                // The execution row is updated after the info row, inside the same database
                // callback, and the message is published last.
                proxyExecution.Update(connection, execution);

                messenger.Publish(new ExecutionInfoMessage(this, info));
            }).ConfigureAwait(false);

            return moveNext;
        }

        /// <summary>
        /// Move to previous step
        /// </summary>
        public async Task<int> MoveToPrevious(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid, Guid stepInstanceGuid, Dictionary<string, Trinket> values)
        {
            // Same load, run and persist sequence as MoveNext, but it moves back to the step
            // instance with the given Guid and installs no CommitFunc.
            WorkflowExecution execution = null;
            await databaseService.Run(connection =>
            {
                execution = proxyExecution.Load(connection, executionGuid);
            });

            var workflow = await GetWorkflow(session, execution.WorkflowGuid);
            var result = await execution.MoveToPreviousAsync(workflow, listener, workflowTaskScheduler, stepInstanceGuid, values != null ? values.ToDictionary(x => x.Key, x => x.Value) : null).ConfigureAwait(false);

            await databaseService.Run(connection =>
            {
                var infoJson = connection.Table<JsonWorkflowExecutionInfo>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
                var info = JsonConvert.DeserializeObject<ExecutionInfo>(infoJson.ExecutionInfo);
                info.LastAccessed = DateTime.Now;
                info.PublicValues = execution.PublicValues;
                info.DisplayName = execution.DisplayName;

                // Without deferred rows, completion is decided by the int result: 0 gives
                // RanToCompletion, anything else gives Running. Unlike MoveNext, both of these
                // branches reset TasksStatus to None.
                if (connection.Table<JsonDeferredWorkflowTask>().Any(x => x.ExecutionGuid == executionGuid.ToString()))
                {
                    info.TasksStatus = ExecutionInfo.TaskStatus.Deffered;
                    if (execution.EndOfWorkflow)
                    {
                        info.Status = ExecutionInfo.ExecutionStatus.RanToCompletion;
                    }
                }
                else if (result == 0)
                {
                    info.Status = ExecutionInfo.ExecutionStatus.RanToCompletion;
                    info.TasksStatus = ExecutionInfo.TaskStatus.None;
                }
                else
                {
                    info.Status = ExecutionInfo.ExecutionStatus.Running;
                    info.TasksStatus = ExecutionInfo.TaskStatus.None;
                }

                infoJson.ExecutionInfo = JsonConvert.SerializeObject(info);
                connection.Update(infoJson);

                proxyExecution.Update(connection, execution);

                messenger.Publish(new ExecutionInfoMessage(this, info));
            }).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Puts the given trinkets into the loaded execution and its history under the current path
        /// as a user step, then lets the current step save its state through the scheduler.
        /// </summary>
        public async Task SaveCurrentStepState(Session session, IWorkflowTaskScheduler scheduler, Guid executionGuid, Dictionary<string, Trinket> trinkets)
        {
            WorkflowExecution execution = null;
            await databaseService.Run(connection =>
            {
                execution = proxyExecution.Load(connection, executionGuid);
            });

            var workflow = await GetWorkflow(session, execution.WorkflowGuid);
            // Finds the workflow step whose Guid matches the execution's current step.
            // FirstOrDefault gives null when there is no match.
            var userStep = workflow.Steps.FirstOrDefault(x => x.Guid == execution.Trinkets.CurrentStep.StepGuid);
            var workflowExecutedStepInfo = new WorkflowExecutedStepInfo { Path = execution.Trinkets.Path, IsUserStep = true };

            // to be able to undo eventual changes
            foreach (var trinket in trinkets)
            {
                execution.InsertTrinket(trinket.Key, new TrinketValue(trinket.Value));
                // Each of the two calls receives its own TrinketValue wrapping the same trinket.
                execution.Trinkets.TrinketsHistory.AddToHistory(workflowExecutedStepInfo, trinket.Key, new TrinketValue(trinket.Value));
            }

            await userStep.SaveStateAsync(execution.Trinkets, scheduler);
        }

        public async Task BeginWorkflowTask(Session session, WorkflowTask workflowTask)
        {
            // Arguments are resolved with the offline scheduler, so only the local database and
            // uploaded files feed the values sent to the server.
            OfflineTaskScheduler scheduler = CreateOfflineTaskScheduler(session);
            workflowTask.Arguments = await ProcessWorkflowTaskArguments(workflowTask.Arguments, scheduler);

            // The resolved task is POSTed with the session token. Any response body is discarded.
            await MakeRequestFor<object>(new MvxJsonRestRequest<WorkflowTask>($"{serverAddress}/api/WorkflowTask/Begin", "POST", "application/json") { Body = workflowTask, JsonConverterProvider = restClient.JsonConverterProvider }, session.Token);
        }

        public async Task<Trinket> EndWorkflowTask(Session session, Guid workflowTaskGuid)
        {
            // Returns the trinket wrapped in the server's TrinketValue reply.
            var result = await MakeRequestFor<TrinketValue>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/End?workflowTaskGuid={workflowTaskGuid}", "GET", "application/json"), session.Token).ConfigureAwait(false);
            return result.Trinket;
        }

        public Task WaitWorkflowTask(Session session, Guid workflowTaskGuid)
        {
            // GET that is awaited only for success or failure. Any body is ignored.
            return MakeRequestFor<object>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/Wait?workflowTaskGuid={workflowTaskGuid}", "GET", "application/json"), session.Token);
        }

        public Task CancelWorkflowTask(Session session, Guid workflowTaskGuid)
        {
            return MakeRequestFor<object>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/Cancel?workflowTaskGuid={workflowTaskGuid}", "GET", "application/json"), session.Token);
        }

        /// <summary>
        /// Checks every user's deferred tasks by step instance Guid alone.
        /// </summary>
        public async Task<bool> IsDeferred(Guid stepInstanceGuid)
        {
            return await databaseService.Run(connection =>
            {
                var stepInstanceGuidStr = stepInstanceGuid.ToString();
                return connection.Table<JsonDeferredWorkflowTask>().Any(x => x.StepInstanceGuid == stepInstanceGuidStr);
            });
        }

        /// <summary>
        /// Deletes all task, execution and task-info rows of the execution in one transaction and
        /// marks its info row Canceled with TasksStatus None. It then asks the server to drop it,
        /// on a best-effort basis.
        /// </summary>
        public async Task DeleteExecution(Session session, Guid executionGuid)
        {
            var executionGuidStr = executionGuid.ToString();
            await databaseService.Run(connection =>
            {
                connection.RunInTransaction(() =>
                {
                    foreach (var jsonCompletedWorkflowTask in connection.Table<JsonCompletedWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonCompletedWorkflowTask);
                    }
                    foreach (var jsonDeferredWorkflowTask in connection.Table<JsonDeferredWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonDeferredWorkflowTask);
                    }
                    foreach (var jsonWorkflowExecution in connection.Table<JsonWorkflowExecution>().Where(x => x.Guid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowExecution);
                    }
                    foreach (var jsonWorkflowTaskInfo in connection.Table<WorkflowTaskInfo>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowTaskInfo);
                    }

                    // The info row is kept, so the execution still appears in the list as
                    // Canceled. A missing row makes the next line throw inside the transaction.
                    var infoJson = connection.Table<JsonWorkflowExecutionInfo>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
                    var info = JsonConvert.DeserializeObject<ExecutionInfo>(infoJson.ExecutionInfo);
                    info.Status = ExecutionInfo.ExecutionStatus.Canceled;
                    info.TasksStatus = ExecutionInfo.TaskStatus.None;

                    infoJson.ExecutionInfo = JsonConvert.SerializeObject(info);

                    connection.Update(infoJson);

                    messenger.Publish(new ExecutionInfoMessage(this, info));
                });
            });

            // Cleared after the rows are gone, so later loads do not come from proxyExecution's
            // cache.
            proxyExecution.ClearCache();

            try
            {
                // Retry 1 means at most two attempts. Every failure is swallowed, so the local
                // deletion stands even when the device is offline.
                await MakeRequestFor<object>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/RemoveExecution?executionGuid={executionGuid}", "GET", "application/json"), session.Token, 1);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Same cleanup as DeleteExecution, except that the info row is not marked Canceled and no
        /// message is published. With shouldRemoveExcecutionInfo, the info row is deleted as well.
        /// </summary>
        public async Task RemoveExecution(Session session, Guid executionGuid, bool shouldRemoveExcecutionInfo = false)
        {
            var executionGuidStr = executionGuid.ToString();
            await databaseService.Run(connection =>
            {
                connection.RunInTransaction(() =>
                {
                    foreach (var jsonCompletedWorkflowTask in connection.Table<JsonCompletedWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonCompletedWorkflowTask);
                    }
                    foreach (var jsonDeferredWorkflowTask in connection.Table<JsonDeferredWorkflowTask>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonDeferredWorkflowTask);
                    }
                    foreach (var jsonWorkflowExecution in connection.Table<JsonWorkflowExecution>().Where(x => x.Guid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowExecution);
                    }
                    if (shouldRemoveExcecutionInfo)
                    {
                        foreach (var jsonWorkflowInfo in connection.Table<JsonWorkflowExecutionInfo>().Where(x => x.Guid == executionGuidStr))
                        {
                            connection.Delete(jsonWorkflowInfo);
                        }
                    }
                    foreach (var jsonWorkflowTaskInfo in connection.Table<WorkflowTaskInfo>().Where(x => x.ExecutionGuid == executionGuidStr))
                    {
                        connection.Delete(jsonWorkflowTaskInfo);
                    }
                });
            });

            proxyExecution.ClearCache();

            try
            {
				await MakeRequestFor<object>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/RemoveExecution?executionGuid={executionGuid}", "GET", "application/json"), session.Token, 1);
            }
            catch (Exception)
            {
            }

        }

		// ---------------------------------------------------------------------

		private async Task<WorkflowTrinkets> ProcessWorkflowTaskArguments(WorkflowTrinkets input, OfflineTaskScheduler taskScheduler)
        {
            // Starts as a copy of the input. Arguments that are skipped, or whose resolution fails
            // with TrinketFutureException, keep their original value in the output.
            var output = new WorkflowTrinkets(input);
            foreach (var pair in input)
            {
                try
                {
                    // A future that can only be resolved online is left for the server to resolve.
                    // The same applies below to a record-field reference whose record is such a
                    // future.
                    if (pair.Value is TrinketFuture && (pair.Value as TrinketFuture).IsDefinitelyOnline)
                    {
                        continue;
                    }
                    if (pair.Value is RecordFieldVariableReference && (pair.Value as RecordFieldVariableReference).Record is TrinketFuture && ((pair.Value as RecordFieldVariableReference).Record as TrinketFuture).IsDefinitelyOnline)
                    {
                        continue;
                    }

                    // Flattens and resolves against output, which already holds the values
                    // replaced earlier in this loop.
                    var trinket = await pair.Value.Flatten(output).ResolveAsync(output, taskScheduler);
                    if (trinket is RecordSetTrinket)
                    {
                        // Record sets are rebuilt row by row, and every offline file in them is
                        // uploaded and replaced by its server trinket.
                        output[pair.Key] = await ProcessRows(trinket as RecordSetTrinket, UploadFilesFirst);
                    }
                    else
                    {
                        output[pair.Key] = trinket;
                    }
                }
                catch (TrinketFutureException)
                {
                   
                }
            }
            return output;
        }


        /// <summary>
        /// Applies func to each record in order, one at a time. It returns a new serializable
        /// record set with the same field names and does not change the input. An empty set gives
        /// an empty result with the same fields.
        /// </summary>
        public async Task<RecordSetTrinket> ProcessRows(RecordSetTrinket recordSet, Func<RecordTrinket, Task<RecordTrinket>> func)
        {
            var dicts = new List<Dictionary<string, Trinket>>();
            var reader = recordSet.GetReader();
            foreach (var record in reader.AsRecordTrinkets(recordSet.Contract))
            {
                var result = await func(record).ConfigureAwait(false);
                dicts.Add(result.Dictionary);
            }

            return new RecordSetTrinket(new RecordSetContract(recordSet.Contract.FieldNames), new RecordSetTrinket.SerializableRecordSetTrinketProvider(dicts, recordSet.Contract.FieldNames));
        }

        /// <summary>
        /// Uploads each OfflineFileTrinket field under a newly generated Guid id and replaces it
        /// with the server's StoredBinaryStreamTrinket. Other fields are copied unchanged.
        /// </summary>
        private async Task<RecordTrinket> UploadFilesFirst(RecordTrinket trinket)
        {
            var output = new RecordTrinket(trinket.Dictionary);
            // Keys are copied to a list first, because the loop assigns into the record while
            // iterating.
            foreach (var key in output.Keys.ToList())
            {
                if (output[key] is OfflineFileTrinket)
                {
                    var id = Guid.NewGuid().ToString();
                    output[key] = await UploadFile((output[key] as OfflineFileTrinket).GetStream(), id);
                }
            }
            return output;
        }

        /// <summary>
        /// The reverse of UploadFilesFirst: each stored server file is downloaded and saved into
        /// the PREFETCH catalog as an OfflineFileTrinket, so offline steps can read it.
        /// </summary>
        private async Task<RecordTrinket> DownloadFilesFirst(RecordTrinket trinket)
        {
            var output = new RecordTrinket(trinket.Dictionary);
            foreach (var key in output.Keys.ToList())
            {
                if (output[key] is StoredBinaryStreamTrinket)
                {
                    // The downloaded stream is disposed once OfflineFileTrinket.Create returns.
                    using (var memoryStream = await (output[key] as StoredBinaryStreamTrinket).GetStreamAsync())
                    {
                        output[key] = Flow.Client.Core.Helpers.OfflineFileTrinket.Create(memoryStream, PREFETCH_CATALOG_NAME);
                    }
                }
            }
            return output;
        }

        // ---------------------------------------------------------------------
        // GOING OFFLINE/ONLINE
        // ---------------------------------------------------------------------

        public async Task GoOnline(Session session)
        {
            // Checks the server with a single attempt first. If it is unreachable, this throws and
            // the stored state stays offline.
            await TryConnection().ConfigureAwait(false);

            // Deferred tasks are replayed before the flag changes, so the state is marked online
            // only after the sync returns.
            await SyncPendingTransactions(session);

            await ChangeAndSaveOfflineState(false);

        }

        /// <summary>
        /// Sends this user's and environment's deferred tasks to the server in Index order,
        /// recording each success as a completed task. It stops at the first failure and then
        /// recomputes the status of every execution it touched.
        /// </summary>
        private async Task SyncPendingTransactions(Session session)
        {
            await databaseService.Run(async connection =>
            {
                var executionGuids = new HashSet<string>();
                WorkflowExecutionSwitchOnlineFault faultedInfo = null;

                // Ordering by Index replays tasks in the order they were recorded. An execution is
                // added to the set before its task is tried, so a failing execution is still
                // updated below.
                foreach (var jsonDeferredTask in connection.Table<JsonDeferredWorkflowTask>().Where(x => x.UserName == session.UserName && x.Environment == session.Environment).OrderBy(x => x.Index))
                {
                    executionGuids.Add(jsonDeferredTask.ExecutionGuid);
                    try
                    {
                        var workflowTask = JsonSerializerEx.Deserialize<WorkflowTask>(serializer, jsonDeferredTask.WorkflowTask);
                        // BeginWorkflowTask resolves the arguments again, so offline files are
                        // uploaded at this point.
                        await BeginWorkflowTask(session, workflowTask);
                        var trinket = await EndWorkflowTask(session, workflowTask.Guid);
                        connection.Insert(new JsonCompletedWorkflowTask
                        {
                            Environment = jsonDeferredTask.Environment,
                            ExecutionGuid = jsonDeferredTask.ExecutionGuid,
                            Guid = jsonDeferredTask.Guid,
                            Trinket = JsonSerializerEx.Serialize(serializer, new TrinketValue(trinket)),
                            UserName = jsonDeferredTask.UserName
                        });

                        // The deferred row is deleted only after the completed row is inserted.
                        connection.Delete(jsonDeferredTask);
                    }
                    catch (Exception e)
                    {
                        faultedInfo = new WorkflowExecutionSwitchOnlineFault
                        {
                            FaufaultedExecutionGuid = jsonDeferredTask.ExecutionGuid,
                            StepInstanceGuid = new Guid(jsonDeferredTask.StepInstanceGuid),
                            FaultMessage = e.Message,
                        };
                        // Stops the whole sync. Every later deferred task stays deferred,
                        // including tasks of other executions, and executions not yet reached are
                        // not updated below.
                        break;
                    }
                }

                foreach (var executionGuid in executionGuids.Distinct())
                {
                    var jsonWorkflowExecutionInfo = connection.Table<JsonWorkflowExecutionInfo>().First(x => x.Guid == executionGuid);

                    var info = JsonSerializerEx.Deserialize<ExecutionInfo>(serializer, jsonWorkflowExecutionInfo.ExecutionInfo);
                    var execution = proxyExecution.Load(connection, new Guid(executionGuid));

                    // Priority order: the faulted execution gets Faulted and the fault is attached
                    // to it; remaining deferred rows give Deffered and Running; end of workflow
                    // gives RanToCompletion and None; a canceled execution stays Canceled with
                    // None; anything else gives Running and None. For example, X with tasks t1
                    // (ok) and t2 (fails) ends Faulted, with t2 still deferred.
                    if (faultedInfo != null && faultedInfo.FaufaultedExecutionGuid == executionGuid)
                    {
                        info.TasksStatus = ExecutionInfo.TaskStatus.Faulted;
                        execution.SwitchOnlineFault = faultedInfo;
                    }
                    else if (connection.Table<JsonDeferredWorkflowTask>().Any(x => x.ExecutionGuid == executionGuid))
                    {
                        info.TasksStatus = ExecutionInfo.TaskStatus.Deffered;
                        info.Status = ExecutionInfo.ExecutionStatus.Running;
                    }
                    else if (execution.EndOfWorkflow)
                    {
                        info.Status = ExecutionInfo.ExecutionStatus.RanToCompletion;
                        info.TasksStatus = ExecutionInfo.TaskStatus.None;
                    }
                    else if (info.Status == ExecutionInfo.ExecutionStatus.Canceled && info.TasksStatus != ExecutionInfo.TaskStatus.None)
                    {
                        info.TasksStatus = ExecutionInfo.TaskStatus.None;
                    }
                    else
                    {
                        info.Status = ExecutionInfo.ExecutionStatus.Running;
                        info.TasksStatus = ExecutionInfo.TaskStatus.None;
                    }

                    info.LastAccessed = DateTime.Now;
                    info.DisplayName = execution.DisplayName;

                    jsonWorkflowExecutionInfo.ExecutionInfo = JsonConvert.SerializeObject(info);

                    connection.Update(jsonWorkflowExecutionInfo);

                    // The execution is saved too, so a fault attached above stays with it.
                    proxyExecution.Update(connection, execution);
                }
            });
        }

        public async Task GoOffline(Session session)
        {
            using (new MethodCallLog("FlowClientService.GoOffline"))
            {
                // Needs the server reachable before any prefetched data is discarded.
                await TryConnection().ConfigureAwait(false);

                // clean prefetched files
                DeletePrefetchFiles();
                // Prefetched rows of every user are cleared, matching the catalog deletion just
                // above.
                await databaseService.Run(async connection =>
                {
                    foreach (var prefetchedWorkflowTask in connection.Table<JsonPrefetchedWorkflowTask>())
                    {
                        connection.Delete(prefetchedWorkflowTask);
                    }
                });

                var workflowInfos = await GetWorkflowInfos(session);

                // Only offline-capable workflows from the locally stored infos are prefetched. The
                // infos are not downloaded again here.
                foreach (var workflowInfo in workflowInfos.Where(x => x.SupportsOfflineMode))
                {
                    // setup log context for each iteration separately
                    NcResolver.ContextLogInfo.WorkFlowId = workflowInfo.Guid;

                    // The request is started but not awaited, so the prefetch download overlaps
                    // with the workflow definition download below.
                    var task = MakeRequestFor<Dictionary<string, TrinketValue>>(new MvxRestRequest($"{serverAddress}/api/WorkflowTask/GetPrefetchedData?workflowGuid={workflowInfo.Guid}", "GET", "application/json"), session.Token);
                    // Makes sure the definition is stored in JsonWorkflow. It is read from there
                    // first and downloaded only when missing, so offline steps can load it.
                    await DownloadWorkflow(session, workflowInfo.Guid);

                    var dict = await task;
                    foreach (var pair in dict)
                    {
                        var trinket = pair.Value.Trinket;
                        if (trinket is RecordSetTrinket)
                        {
                            // Files referenced by record sets are downloaded now, while a
                            // connection exists, into the PREFETCH catalog.
                            trinket = await ProcessRows(trinket as RecordSetTrinket, DownloadFilesFirst);
                        }

                        // One row per prefetched path, each written in its own database call.
                        await databaseService.Run(connection =>
                        {
                            connection.Insert(new JsonPrefetchedWorkflowTask
                            {
                                Path = pair.Key,
                                WorkflowGuid = workflowInfo.Guid.ToString(),
                                Trinket = JsonSerializerEx.Serialize(this.serializer, new TrinketValue(trinket)),
                                UserName = session.UserName,
                                Environment = session.Environment,
                            });
                        });
                    }
                }

                // Marked offline only after every workflow has been prefetched. If an earlier step
                // throws, the state stays online and the prefetched data is left partially filled.
                await ChangeAndSaveOfflineState(true);
            }
        }

        // ---------------------------------------------------------------------

        public Task<List<string>> GetCollapsedCategories()
        {
            // Collapsing collection is linked to the user session.

            return databaseService.Run(connection =>
            {
                // Category rows belong to the stored session's user and environment. Names with
                // IsVisible false are the collapsed ones. When no one is signed in, the list is
                // empty.
                JsonTables.State state = connection.Table<JsonTables.State>().FirstOrDefault();
                if (state == null)
                {
                    return new List<string>();
                }
                return connection.Table<JsonTables.WorkflowCategory>().ToList()
                .Where(x => x.UserName == state.UserName && x.Environment == state.Environment)
                .Where(x => !x.IsVisible)
                .Select(x => x.Name)
                .ToList();
            });
        }

        /// <summary>
        /// Replaces the stored category rows with the given collapsed names, marked not visible
        /// under the signed-in user. Nothing is written when no one is signed in.
        /// </summary>
        public Task SetCollapsedCategories(List<string> collapsedCategories)
        {
            return databaseService.Run(connection =>
            {
                JsonTables.State state = connection.Table<JsonTables.State>().FirstOrDefault();
                if (state == null)
                {
                    return;
                }
                // DeleteAll clears every category row, whichever user or environment it belongs
                // to, before the current list is inserted.
                connection.DeleteAll<JsonTables.WorkflowCategory>();
                foreach (var collapsedCategory in collapsedCategories)
                {
                    connection.Insert(new WorkflowCategory
                    {
                        Guid = Guid.NewGuid(),
                        UserName = state.UserName,
                        Environment = state.Environment,
                        Name = collapsedCategory,
                        IsVisible = false,
                    });
                }
            });
        }

        // ---------------------------------------------------------------------

        public bool HasDeferredTasks(Session session, Guid executionGuid)
        {
            // Synchronous check that blocks on Result for this user's and environment's deferred
            // tasks of one execution.
            return databaseService.Run(connection =>
            {
                return connection.Table<JsonDeferredWorkflowTask>().Any(x => x.UserName == session.UserName && x.Environment == session.Environment && x.ExecutionGuid == executionGuid.ToString());
            }).Result;
        }

        public bool HasDeferredTasks(Session session)
        {
            // Same as above, across all executions of the session's user and environment.
            return databaseService.Run(connection =>
            {
                return connection.Table<JsonDeferredWorkflowTask>().Any(x => x.UserName == session.UserName && x.Environment == session.Environment);
            }).Result;
        }

        public async Task<bool> HasDeferredTasksAsync(Session session, Guid executionGuid)
        {
            // Awaitable form of the per-execution check.
            return await databaseService.Run(connection =>
            {
                return connection.Table<JsonDeferredWorkflowTask>().Any(x => x.UserName == session.UserName && x.Environment == session.Environment && x.ExecutionGuid == executionGuid.ToString());
            });
        }

        // ---------------------------------------------------------------------

        public Task TryConnection()
        {
            // Retry 0 means a single attempt with no delay. The environment list is discarded, and
            // a failure surfaces as the exception from MakeRequestFor.
            var request = new MvxRestRequest($"{serverAddress}/api/Environments/GetInfo2", "GET", "application/json");
            return MakeRequestFor<IEnumerable<EnvironmentInfo>>(request, retry: 0);
        }

        // ---------------------------------------------------------------------

        private async Task<Workflow.Workflow> GetWorkflow(Session session, string workflowPath)
        {
            return await databaseService.Run(async connection =>
            {
                // Finds this user's info rows with the given path. FirstOrDefault gives
                // default(Guid) when none match, and that value is then looked up like any other
                // Guid.
                var guids = connection.Table<JsonWorkflowInfo>().ToList()
                     .Where(x => x.UserName == session.UserName && x.Environment == session.Environment && x.Path == workflowPath)
                     .Select(x => Guid.Parse(x.Guid));

                return await GetWorkflow(session, guids.FirstOrDefault());
            });
        }

        /// <summary>
        /// One-entry cache. Asking for A and then A again returns the cached object, while asking
        /// for B loads B and replaces A.
        /// </summary>
        private async Task<Workflow.Workflow> GetWorkflow(Session session, Guid workflowGuid)
        {
            if (cachedWorkflow != null && cachedWorkflow.Guid == workflowGuid)
                return cachedWorkflow;

            cachedWorkflow = await DownloadWorkflow(session, workflowGuid).ConfigureAwait(false);

            return cachedWorkflow;
        }

        /// <summary>
        /// Reads the definition from the JsonWorkflow table first and downloads it only when no row
        /// exists. Downloaded definitions are stored once, keyed only by Guid and shared by all
        /// users, and also set as cachedWorkflow.
        /// </summary>
        private async Task<Workflow.Workflow> DownloadWorkflow(Session session, Guid workflowGuid)
        {
            using (new MethodCallLog("FlowClientService.DownloadWorkflow"))
            {
                return await databaseService.Run(async connection =>
                {
                    var json = connection.Table<JsonWorkflow>().FirstOrDefault(x => x.Guid == workflowGuid.ToString());

                    var workflow = json != null ? JsonSerializerEx.Deserialize<Workflow.Workflow>(serializer, json.Workflow) : null;
                    if (workflow == null)
                    {
                        // Rows are only inserted, never updated, so a stored definition keeps
                        // being used until DownloadNewWorkFlowInfos deletes it.
                        workflow = await MakeRequestFor<Workflow.Workflow>(new MvxRestRequest($"{serverAddress}/api/Workflows/GetSingle2?workflowGuid={workflowGuid}", "GET", "application/json"), session.Token);
                        connection.Insert(new JsonWorkflow
                        {
                            Guid = workflowGuid.ToString(),
                            Workflow = JsonSerializerEx.Serialize(serializer, workflow),
                        });
                    }
                    return cachedWorkflow = workflow;
                });
            }
        }

        /// <summary>
        /// Tries Math.Max(0, retry) + 1 times. Retry 5 gives six attempts, with waits of 0, 1, 2,
        /// 3, 4 and 5 s after each failed one, 15 s in total. A 404 is rethrown at once. Other
        /// WebExceptions are retried. Any other exception ends the loop.
        /// </summary>
        private async Task<T> MakeRequestFor<T>(MvxRestRequest request, Guid? token = null, int retry = 5) where T : class
        {

            var lastMessage = "";
            using (new MethodCallLog("FlowClientService.MakeRequestFor", request.UriLog()))
            {
                for (int i = 0; i < Math.Max(0, retry) + 1; i++)
                {
                    Exception applicationException = null;
                    try
                    {
                        return await DoMakeRequestFor<T>(request, token).ConfigureAwait(false);
                    }
                    catch (WebException webException)
                    {
                        var errorResponse = webException.Response as HttpWebResponse;
                        // A missing resource will not appear by retrying, so the WebException goes
                        // straight to the caller.
                        if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.NotFound)
                        {
                            throw;
                        }
                        lastMessage = webException.Message;
                    }
                    catch (Exception e)
                    {
                        // Covers the plain exceptions that DoMakeRequestFor builds from server
                        // error bodies, as well as other client errors. None of these are retried.
                        applicationException = e;
                    }                      

                    if (applicationException != null)
                    {
                        Console.WriteLine($"MakeRequest error: {applicationException.GetType().Name}: {applicationException.Message}");

                        // A server message about the session token means the token is no longer
                        // valid. Listeners are told, the local state is cleared through Logout,
                        // and an exception with an empty message is thrown.
                        if (applicationException.Message.Contains("The session token"))
                        {
                            messenger.Publish(new LostSessionMessage(this, Guid.Empty));
                            await Logout(token.GetValueOrDefault()).ConfigureAwait(false);

                            // bit of a hack to let error bubble up, ignoring it
                            throw new Exception("");
                        }

                        throw applicationException;
                    }

                    // Backoff grows by one second per attempt. The first retry follows
                    // immediately, because i is 0.
                    await Task.Delay(i * 1000).ConfigureAwait(false);
                }
                // Reached only when every attempt failed with a retryable WebException. The last
                // message is appended after a line break.
                throw new WebException($"Connection failed. Please try again.{Environment.NewLine}" + lastMessage);
            }
        }

        /// <summary>
        /// Sends one request, adding a Token header when a token is given. A non-web exception is
        /// rethrown as is. A WebException with an error 500 body is turned into a plain Exception
        /// that carries the server's ExceptionMessage.
        /// </summary>
        private async Task<T> DoMakeRequestFor<T>(MvxRestRequest request, Guid? token = null) where T : class
        {
            using (new MethodCallLog("FlowClientService.DoMakeRequestFor", request.UriLog()))
            {
                if (token != null)
                    request.Headers["Token"] = token.Value.ToString();

                WebException webException = null;
                MvxDecodedRestResponse<T> response = null;
                try
                {
                    response = await restClient.MakeRequestFor<T>(request).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    webException = e as WebException;
                    if (webException == null)
                        throw;
                }

                if (webException != null)
                {
                    Func<Stream> getErrorStream = null;
                    var contentEncoding = string.Empty;
                    var errorResponse = webException.Response as HttpWebResponse;
                    // The first source is a response stream and status code that the REST client
                    // stored in the exception's Data. The second is a standard 500
                    // HttpWebResponse, the only case where a content encoding is read.
                    if (webException.Data.Contains("ResponseStream") && (int)webException.Data["StatusCode"] == 500)
                    {
                        // XS custom error response (provides better error message from server side)
                        getErrorStream = () => webException.Data["ResponseStream"] as Stream;
                    }
                    else if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // WCF / generic exception (error 500 without custom content)
                        getErrorStream = () => errorResponse.GetResponseStream();
                        contentEncoding = errorResponse.ContentEncoding;
                    }
                    if (getErrorStream != null)
                    {
                        using (Stream responseStream = getErrorStream())
                        {
                            Stream stream = responseStream;
                            // For the Data stream, contentEncoding stays empty and the stream is
                            // read as is. Otherwise, gzip and deflate bodies are decompressed
                            // before reading.
                            if (contentEncoding.ToLower().Contains("gzip"))
                            {
                                stream = new GZipStream(responseStream, CompressionMode.Decompress);
                            }
                            else if (contentEncoding.ToLower().Contains("deflate"))
                            {
                                stream = new DeflateStream(responseStream, CompressionMode.Decompress);
                            }
                            if (stream != null)
                            {
                                using (var reader = new StreamReader(stream))
                                {
                                    string responseText = await reader.ReadToEndAsync().ConfigureAwait(false);

                                    Console.WriteLine(responseText);

                                    var msg = string.Empty;
                                    if (responseText.Contains("ExceptionType"))
                                    {
                                        // Backslashes are removed first, so escaped quotes cannot
                                        // end the match. The greedy group runs to the last
                                        // following ExceptionType key. For example, a body ending
                                        // with "ExceptionMessage":"Bad input","ExceptionType":"X"
                                        // yields Bad input.
                                        msg = Regex.Match(responseText.Replace("\\", ""), "\"ExceptionMessage\":\"(.*)\",\"ExceptionType\":\"").Groups[1].Value;
                                    }
                                    else
                                    {
                                        // Without ExceptionType, the message runs to the next
                                        // quote. When nothing matches, Groups[1].Value is an empty
                                        // string.
                                        msg = Regex.Match(responseText.Replace("\\", ""), "\"ExceptionMessage\":\"([^\"]*)\"").Groups[1].Value;
                                    }

                                    // MakeRequestFor checks this plain Exception's message for the
                                    // session token text and does not retry it.
                                    throw new Exception(msg);
                                }
                            }
                        }
                    }

                    // Other web errors, including 500s without a readable body, are rethrown for
                    // MakeRequestFor to judge.
                    throw webException;
                }

                // Reached only after a successful call, so response is set here.
                return response.Result;
            }
        }

    }
}
