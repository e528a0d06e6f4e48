/*
 * Handles workflow tasks offline by keeping all state in the local SQLite database through the
 * serializing database service. BeginAsync records an info row for a task. Unless a prefetched
 * result exists for its path for the current user and environment, it also stores the task as
 * ordered deferred JSON, then returns a future for the task guid. EndAsync later resolves that
 * guid to a trinket from a prefetched row (by path) or a completed row (by guid), and throws when
 * neither exists. SaveTaskResult writes completed results, and CancelAsync deletes all three kinds
 * of row for a guid.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Newtonsoft.Json;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Common;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Flow.Client.Core.Services
{
	public class OfflineTaskScheduler : IWorkflowTaskScheduler
	{
		private readonly IFlowDatabaseService databaseService;

		private readonly Session session;
		/// <summary>
		/// Type names are written into the JSON so subclasses of workflow tasks and trinkets
		/// deserialize back to their own types, with the binder mapping those names.
		/// </summary>
		private readonly Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer
		{
			TypeNameHandling = TypeNameHandling.All,
			Binder = new FlowClientService.TypeNameSerializationBinder()
		};

		private readonly ConcurrentDictionary<Guid, System.Lazy<Task<Trinket>>> trinkets = new ConcurrentDictionary<Guid, System.Lazy<Task<Trinket>>>();


		public OfflineTaskScheduler(
			IFlowDatabaseService databaseService,
			Session session)
		{
			this.databaseService = databaseService;
			this.session = session;
		}

		public async Task<TrinketProxy> BeginAsync(WorkflowTask workflowTask)
		{
			return await databaseService.Run(async connection =>
				{
					// Save task data for pre-fetching later, when we are online again.
					connection.Insert(new WorkflowTaskInfo
						{
							Guid = workflowTask.Guid.ToString(),
							Path = workflowTask.Path,
							Description = !string.IsNullOrWhiteSpace(workflowTask.Description) ? workflowTask.Description : workflowTask.StepName,
							ExecutionGuid = workflowTask.ExecutionGuid.ToString()
						});

					// A prefetched result for the same path means the task is not deferred for
					// posting; DoEndAsync returns that result instead.
					var prefetched = connection.Table<JsonPrefetchedWorkflowTask>().Where(x =>
						x.UserName == session.UserName &&
						x.Environment == session.Environment).Any(x =>
						x.Path == workflowTask.Path);

					// Index is one more than the largest stored, across all users and
					// environments. With indexes 1, 2 and 5 stored, the new task gets 6; with none
					// stored, DefaultIfEmpty(0) gives 1.
					if (!prefetched)
					{
						// Save the workflow task as json, for posting later, when we are back online again.
						connection.Insert(new JsonDeferredWorkflowTask
							{
								Guid = workflowTask.Guid.ToString(),
								StepInstanceGuid = workflowTask.StepInstanceGuid.ToString(),
								Index = connection.Table<JsonDeferredWorkflowTask>().Select(x => x.Index).DefaultIfEmpty(0).Max() + 1,
								ExecutionGuid = workflowTask.ExecutionGuid.ToString(),
								WorkflowTask = JsonSerializerEx.Serialize(serializer, workflowTask),
								StepGuid = workflowTask.StepGuid.ToString(),
								UserName = session.UserName,
								Environment = session.Environment
							});
					}

					// The future is built from the task guid, the key DoEndAsync looks results up
					// by.
					return new TrinketFuture(workflowTask.Guid);
				});
		}

		/// <summary>
		/// The Lazy in GetOrAdd makes concurrent callers for one guid share a single lookup. The
		/// entry is dropped once the task finishes, so later calls look up again.
		/// </summary>
		public Task<Trinket> EndAsync(Guid workflowTaskGuid)
		{
			// GetOrAdd may build a Lazy that is then discarded, but its factory runs only when
			// Value is read, and Value is read only on the stored instance.
			var lazy = trinkets.GetOrAdd(workflowTaskGuid, new Lazy<Task<Trinket>>(() =>
				{
					return DoEndAsync(workflowTaskGuid);
				}));
			// Removing the exact key-value pair, not just the key, drops only this Lazy. An entry
			// added for the same guid after this one finished stays in place.
			lazy.Value.ContinueWith(t => ((ICollection<KeyValuePair<Guid, Lazy<Task<Trinket>>>>)trinkets).Remove(new KeyValuePair<Guid, Lazy<Task<Trinket>>>(workflowTaskGuid, lazy)), TaskScheduler.Default);
			return lazy.Value;
		}


		private async Task<Trinket> DoEndAsync(Guid workflowTaskGuid)
		{
			// First throws when neither BeginAsync nor SaveTaskResult stored an info row for this
			// guid.
			var workflowTaskInfo = await databaseService.Run(connection =>
				connection.Table<WorkflowTaskInfo>().First(x => x.Guid == workflowTaskGuid.ToString())).ConfigureAwait(false);

			// A prefetched result found by path takes precedence over a completed result found by
			// guid; both are unwrapped from a serialized TrinketValue.
			var prefetched = await databaseService.Run(connection =>
				connection.Table<JsonPrefetchedWorkflowTask>().Where(x => x.UserName == this.session.UserName && x.Environment == this.session.Environment).FirstOrDefault(x =>
					x.Path == workflowTaskInfo.Path)).ConfigureAwait(false);

			if (prefetched != null)
			{
				var trinketJson = prefetched.Trinket;
				return JsonSerializerEx.Deserialize<TrinketValue>(serializer, trinketJson).Trinket;
			}

			var workflowTaskResult = await databaseService.Run(connection =>
				connection.Table<JsonCompletedWorkflowTask>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString())).ConfigureAwait(false);

			if (workflowTaskResult != null)
			{
				var trinketJson = workflowTaskResult.Trinket;
				return JsonSerializerEx.Deserialize<TrinketValue>(serializer, trinketJson).Trinket;
			}

			// Reached when neither table has a result. A description of Check stock yields: Could
			// not execute Machine Step "Check stock" offline.
			throw new TrinketFutureException(string.Format("Could not execute Machine Step {0} offline. Please go online to continue.", "\"" + workflowTaskInfo.Description + "\""));
		}

		public async Task CancelAsync(Guid workflowTaskGuid)
		{
			await databaseService.Run(connection =>
				{
					// The three deletions share one transaction, so a cancel removes all of the
					// guid's rows or none; any row that is absent is skipped.
					connection.RunInTransaction(() =>
						{
							var taskResult = connection.Table<JsonCompletedWorkflowTask>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
							if (taskResult != null)
							{
								connection.Delete(taskResult);
							}

							var deferred = connection.Table<JsonDeferredWorkflowTask>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
							if (deferred != null)
							{
								connection.Delete(deferred);
							}

							var info = connection.Table<WorkflowTaskInfo>().FirstOrDefault(x => x.Guid == workflowTaskGuid.ToString());
							if (info != null)
							{
								connection.Delete(info);
							}
						});       
				});
		}

		public async Task WaitAsync(Guid workflowTaskGuid)
		{
			// Completes immediately without touching the database.
			await Task.FromResult(false);
		}

		public async Task SaveTaskResult(Guid executionGuid, Guid workflowTaskGuid, Trinket trinket)
		{
			await databaseService.Run(connection =>
			{
				// Both inserts share a transaction, so the result and its info row are stored
				// together or not at all.
				connection.RunInTransaction(() =>
				{
					var trinketJson = JsonSerializerEx.Serialize(serializer, new TrinketValue(trinket));

					connection.Insert(new JsonCompletedWorkflowTask
					{
						Environment = session.Environment,
						UserName = session.UserName,
						Exception = null,
						ExecutionGuid = executionGuid.ToString(),
						Guid = workflowTaskGuid.ToString(),
						Trinket = trinketJson
					});
					// Without this info row, the First call in DoEndAsync would throw for the
					// guid. Its path is the execution guid followed by "/".
					connection.Insert(new WorkflowTaskInfo
					{
						Path = executionGuid.ToString() + "/",
						Description = "Ad-hoc task result",
						ExecutionGuid = executionGuid.ToString(),
						Guid = workflowTaskGuid.ToString()
					});
				});
			});
		}
	}
}
