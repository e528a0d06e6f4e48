/*
 * Runs workflow tasks on the server while keeping a local SQLite record of each task so its result
 * can be collected later, reused, or served from offline data. BeginAsync writes a
 * WorkflowTaskInfo row and starts the task on the server; EndAsync then resolves the task Guid
 * through an optional in-memory cache, local rows and finally the server, storing the server's
 * result or exception as a JsonCompletedWorkflowTask. SaveTaskResult stores a result produced
 * elsewhere together with an info row, and CancelAsync removes every row for a task. EndAsync
 * needs the info row from BeginAsync or SaveTaskResult and throws without it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Common.Exceptions;
using Newtonsoft.Json;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Flow.Client.Core.Services
{
    /// <summary>
    /// Implementation of IWorkflowTaskScheduler used by the client to
    /// schedule and gather tasks from the server as they are completed.
    /// </summary>
    public class OnlineTaskScheduler : IWorkflowTaskScheduler
    {
        private readonly IFlowClientService flowClient;
        private readonly Session session;
        private readonly IFlowDatabaseService databaseService;
        /// <summary>
        /// TypeNameHandling.Auto writes type names where the runtime type differs from the declared
        /// one, so the trinkets inside TrinketValue and stored exceptions deserialize back to their
        /// concrete types; looping references are skipped instead of failing serialization.
        /// </summary>
        private readonly JsonSerializer serializer = new JsonSerializer()
                                                     {
                                                         TypeNameHandling = TypeNameHandling.Auto,
                                                         Binder = new FlowClientService.TypeNameSerializationBinder(),
                                                         ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                                     };
        /// <summary>
        /// Optional results keyed by task Guid, supplied by the caller through WithCache; while it
        /// is null, every EndAsync goes to the database.
        /// </summary>
        private ConcurrentDictionary<Guid, Trinket> cache;
        /// <summary>
        /// When true, TryEndLocal returns a prefetched result matching the session user,
        /// environment and task path before it looks for completed results.
        /// </summary>
        private bool allowOfflineData;

        private static long endCount;
        private static long waitCount;

        public OnlineTaskScheduler(Session session, IFlowClientService flowClient,
            IFlowDatabaseService databaseService, bool allowOfflineData)
        {
            this.session = session;
            this.flowClient = flowClient;
            this.databaseService = databaseService;
            this.allowOfflineData = allowOfflineData;

            // Blocks the constructor until the three tables exist so later calls can query them;
            // because of Wait(), a failure surfaces here wrapped in an AggregateException.
            databaseService.Run((connection) =>
                                {
                                    connection.CreateTable<JsonDeferredWorkflowTask>();
                                    connection.CreateTable<JsonCompletedWorkflowTask>();
                                    connection.CreateTable<WorkflowTaskInfo>();
                                }).Wait();
        }

        /// <summary>
        /// Returns this so it can be chained onto construction; passing null turns caching off
        /// again.
        /// </summary>
        public OnlineTaskScheduler WithCache(ConcurrentDictionary<Guid, Trinket> cache)
        {
            this.cache = cache;
            return this;
        }

        public async Task<TrinketProxy> BeginAsync(WorkflowTask workflowTask)
        {
            // The info row is written before the server call, so the task stays known to EndAsync
            // and CancelAsync even if BeginWorkflowTask then throws. A blank or whitespace
            // Description is replaced by the step name, for example a Description of "  " stores
            // StepName.
            await databaseService.Run(connection => connection.Insert(new WorkflowTaskInfo()
                                                                      {
                                                                          Guid = workflowTask.Guid.ToString(),
                                                                          Path = workflowTask.Path,
                                                                          Description = !String.IsNullOrWhiteSpace(workflowTask.Description)
                                                                              ? workflowTask.Description
                                                                              : workflowTask.StepName,
                                                                          ExecutionGuid = workflowTask.ExecutionGuid.ToString()
                                                                      })).ConfigureAwait(false);

            await flowClient.BeginWorkflowTask(session, workflowTask).ConfigureAwait(false);

            // The returned future holds only the task Guid and is flagged as online.
            return new TrinketFuture(workflowTask.Guid) { IsDefinitelyOnline = true };
        }

        /// <summary>
        /// Resolves a result in order of cache, local database, server. Only successful results are
        /// added to the cache; a server failure is stored in the database and rethrown, and later
        /// calls for the same Guid rethrow that stored exception from TryEndLocal instead of asking
        /// the server again.
        /// </summary>
        public async Task<Trinket> EndAsync(Guid workflowTaskGuid)
        {
            Trinket trinket = null;

            // Try cache first
            if (cache != null && cache.TryGetValue(workflowTaskGuid, out trinket))
            {
                return trinket;
            }

            trinket = await databaseService.Run(async connection =>
                                                {
                                                    Trinket typedTrinket;

                                                    // Check if the task is done
                                                    typedTrinket = TryEndLocal(workflowTaskGuid, connection);
                                                    // A non-null local result ends the call here; a
                                                    // stored failure has already thrown inside
                                                    // TryEndLocal, so in both cases the server is not
                                                    // contacted.
                                                    if (typedTrinket != null) return typedTrinket;

                                                    // The task is not there. We have to get it from the server.
                                                    // First check if we have already asked for it by checking if we werent able to
                                                    // compelte the task
                                                    var jsonDeserializedTrinket = new JsonCompletedWorkflowTask()
                                                                                  {
                                                                                      Guid = workflowTaskGuid.ToString(),
                                                                                      UserName = session.UserName,
                                                                                      Environment = session.Environment,
                                                                                  };
                                                    // First throws if no info row exists, though
                                                    // TryEndLocal has already checked for one above.
                                                    jsonDeserializedTrinket.ExecutionGuid
                                                        = connection.Table<WorkflowTaskInfo>().First(x => x.Guid == workflowTaskGuid.ToString()).ExecutionGuid;
                                                    try
                                                    {
                                                        // Task is not yet in the client database so
                                                        // we have to ask the server for task.
                                                        typedTrinket = await flowClient.EndWorkflowTask(session, workflowTaskGuid);
                                                        // If serializing the server's result fails, the
                                                        // catch below records that serialization exception
                                                        // instead of a result, and the server's value is not
                                                        // returned.
                                                        jsonDeserializedTrinket.Trinket = await Task.Run(() => JsonSerializerEx.Serialize(serializer, new TrinketValue(typedTrinket)));
                                                        return typedTrinket;
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        // The fallback keeps only the message in a
                                                        // FlowException, so a failure is recorded even when
                                                        // the original exception cannot be serialized.
                                                        try
                                                        {
                                                            jsonDeserializedTrinket.Exception = JsonSerializerEx.Serialize(serializer, e);
                                                        }
                                                        catch
                                                        {
                                                            jsonDeserializedTrinket.Exception = JsonSerializerEx.Serialize(serializer, new FlowException(e.Message));
                                                        }
                                                        // Rethrows the original exception with its stack;
                                                        // the finally block still persists the record, but
                                                        // only when no row for this Guid exists yet, so an
                                                        // earlier stored outcome is never overwritten.
                                                        throw;

                                                    }
                                                    finally
                                                    {
                                                        // Only write on the first attempt.
                                                        if (connection.Table<JsonCompletedWorkflowTask>().All(x => x.Guid != workflowTaskGuid.ToString()))
                                                            connection.Insert(jsonDeserializedTrinket);
                                                    }

                                                });

            // Only successful results reach this point, since failures leave through the await
            // above; TryAdd keeps an existing entry if another call cached the same Guid first.
            if (cache != null)
                cache.TryAdd(workflowTaskGuid, trinket);

            return trinket;
        }

        /// <summary>
        /// Deletes the completed result, deferred entry and info row for the task in one
        /// transaction; rows that are missing are skipped, so cancelling an unknown or already
        /// cancelled Guid does nothing.
        /// </summary>
        public async Task CancelAsync(Guid workflowTaskGuid)
        {
            await databaseService.Run(connection =>
                                      {
                                          connection.RunInTransaction(() =>
                                                                      {
                                                                          var jsonDeserialized = connection.Table<JsonCompletedWorkflowTask>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
                                                                          if (jsonDeserialized != null)
                                                                          {
                                                                              connection.Delete(jsonDeserialized);
                                                                          }

                                                                          var jsonDeferredWorkflowTask =
                                                                              connection.Table<JsonDeferredWorkflowTask>()
                                                                                        .FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
                                                                          if (jsonDeferredWorkflowTask != null)
                                                                          {
                                                                              connection.Delete(jsonDeferredWorkflowTask);
                                                                          }

                                                                          var jsonWorkflowTaskInfo =
                                                                              connection.Table<WorkflowTaskInfo>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
                                                                          if (jsonWorkflowTaskInfo != null)
                                                                          {
                                                                              connection.Delete(jsonWorkflowTaskInfo);
                                                                          }
                                                                      });
                                      });
        }

        public async Task WaitAsync(Guid workflowTaskGuid)
        {
        }

        /// <summary>
        /// Looks for a stored result without contacting the server: returns null when nothing is
        /// stored, throws the recorded exception for a task that failed earlier, and throws
        /// InvalidOperationException when the task was never begun or saved.
        /// </summary>
        private Trinket TryEndLocal(Guid workflowTaskGuid, ISQLiteConnection connection)
        {
            var taskInfo = connection.Table<WorkflowTaskInfo>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
            if (taskInfo == null)
            {
                throw new InvalidOperationException("Cannot find workflow task info for the given task.");
            }

            if (allowOfflineData)
            {
                // Prefetched rows match by path rather than task Guid, so every task with the same
                // path for this user and environment gets the same value; two tasks with Path
                // "a/b" both resolve to the first matching prefetched row.
                var prefetchedResult =
                    connection.Table<JsonPrefetchedWorkflowTask>()
                              .Where(x => x.UserName == session.UserName && x.Environment == session.Environment)
                              .FirstOrDefault(x => x.Path == taskInfo.Path);
                if (prefetchedResult != null)
                {
                    return JsonSerializerEx.Deserialize<TrinketValue>(serializer, prefetchedResult.Trinket).Trinket;
                }
            }

            // Check if the task is there:
            var jsonDeserializedTrinket = connection.Table<JsonCompletedWorkflowTask>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
            if (jsonDeserializedTrinket == null)
            {
                return null;
            }

            // Exception is set only when an earlier server call failed; rethrowing it makes repeat
            // calls fail the same way.
            if (jsonDeserializedTrinket.Exception != null)
            {
                throw JsonSerializerEx.Deserialize<Exception>(serializer, jsonDeserializedTrinket.Exception);
            }

            return JsonSerializerEx.Deserialize<TrinketValue>(serializer, jsonDeserializedTrinket.Trinket).Trinket;
        }

        /// <summary>
        /// Stores a result computed elsewhere as if the task had completed, so a later EndAsync for
        /// that Guid finds it locally without a server call.
        /// </summary>
        public async Task SaveTaskResult(Guid executionGuid, Guid workflowTaskGuid, Trinket trinket)
        {
            await databaseService.Run(connection =>
                {
                    connection.RunInTransaction(() =>
                        {
                            // Serialization happens first inside the transaction, so if it throws,
                            // neither row is inserted.
                            var jsonTrinket = JsonSerializerEx.Serialize(serializer, new TrinketValue(trinket));
                            // Exception stays null, which TryEndLocal treats as a successful
                            // result.
                            connection.Insert(new JsonCompletedWorkflowTask()
                                {
                                    Environment = session.Environment,
                                    UserName = session.UserName,
                                    Exception = null,
                                    ExecutionGuid = executionGuid.ToString(),
                                    Guid = workflowTaskGuid.ToString(),
                                    Trinket = jsonTrinket
                                });
                                // Create a dummy task info for consistency.
                            connection.Insert(new WorkflowTaskInfo()
                                {
                                    Path = executionGuid + "/",
                                    Description = "Ad-hoc task result",
                                    ExecutionGuid = executionGuid.ToString(),
                                    Guid = workflowTaskGuid.ToString()});
                        });
                }).ConfigureAwait(false);

        }
    }

    /// <summary>
    /// One row per begun or saved task, keyed by the task Guid string; EndAsync, CancelAsync and
    /// TryEndLocal locate tasks through it, and TryEndLocal also uses Path to match prefetched
    /// results. Lookups compare Guid.ToString() strings, so every writer must use the same default
    /// Guid format.
    /// </summary>
    public class WorkflowTaskInfo
    {
        [PrimaryKey]
        public string Guid { get; set; }
        public string Path { get; set; }
        public string ExecutionGuid { get; set; }
        public string Description { get; set; }
    }
}
