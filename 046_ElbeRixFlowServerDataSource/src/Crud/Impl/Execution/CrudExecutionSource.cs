/*
 * Stores and queries workflow execution handovers across a live crud store and an archive store.
 * ExecutionInfoRecord rows are turned into ServerExecutionInfo through the serializer, and then
 * into SharedMonitoringTask rows for monitoring views. Most reads go through ExecutionOnFrom,
 * which gets both stores and a withArchive flag, while the records' own IsArchive column is
 * filtered by Archivable or by inline checks. Writing a handover replaces its ExecutionInfoRecord
 * and rebuilds its per-language TaskNameRecord and TitleRecord rows in one transaction on the live
 * store. Serialized execution text is kept in the ExecutionVault, not in the tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;
using QueryBuilderOfExeRecExtensions = ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution.QueryBuilderOfExecutionInfoRecordExtensions;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    /// <summary>
    /// Exposes execution data as an IExecutionSource and, as an ITableDeclarant, names the tables
    /// the live store and the archive must hold.
    /// </summary>
    public class CrudExecutionSource : IExecutionSource, ITableDeclarant
    {
        public CrudExecutionSource(ICrudStore store, ICrudStore archive,
            ICrudStoreSerializer serializer, ExecutionVault vault)
        {
            Archive = archive;
            Store = store;
            Serializer = serializer;
            Vault = vault;
            // ExecutionOnFrom receives both stores, so every OnFrom call below can reach the
            // archive as well as the live store.
            OnFrom = new ExecutionOnFrom(store, archive);
        }

        public ICrudStore Archive { get; }
        public ICrudStore Store { get; }
        private ICrudStoreSerializer Serializer { get; }
        private ExecutionVault Vault { get; }
        private ExecutionOnFrom OnFrom { get; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<ExecutionInfoRecord>();
            yield return this.Declare<HandoverRoleRecord>();
            yield return this.Declare<TaskNameRecord>();
            yield return this.Declare<TitleRecord>();
            yield return this.Declare<ReceivedExecutionRecord>();
        }
        /// <summary>
        /// The archive declares only three tables; TaskNameRecord and TitleRecord exist only in the
        /// live store, so translated names and titles are held there alone.
        /// </summary>
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            yield return this.Declare<ExecutionInfoRecord>();
            yield return this.Declare<HandoverRoleRecord>();
            yield return this.Declare<ReceivedExecutionRecord>();
        }

        /// <summary>
        /// The same withArchive flag goes to ExecutionOnFrom and, when false, also limits rows to
        /// IsArchive == false.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetExecutions(bool withArchive)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                if (!withArchive)
                {
                    return executions.When(a => a.IsArchive).IsEqualTo(false).ConvertAll(ToDomain);
                }

                return executions.ConvertAll(ToDomain);
            }, withArchive);
        }

        /// <summary>
        /// Passes false to ExecutionOnFrom but applies no IsArchive filter, so any record with a
        /// listed id is returned whatever its IsArchive value.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetExecutionsFromIds([NotNull] List<Guid> executionsIds)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                return executions.When(e => e.ExecutionIdentity).IsEqualToAny(executionsIds).ConvertAll(ToDomain);
            }, false);
        }

        /// <summary>
        /// Queries only the live store: the request's filters are applied to ExecutionInfoRecord,
        /// the matches are counted, and the ordered rows are mapped to monitoring tasks in the
        /// request language.
        /// </summary>
        public SharedExtendedQueryResponse<SharedMonitoringTask> GetPagedExecutions(SharedMonitoringTasksRequest tasksRequest, int languagesCount)
        {
            using (var connection = Store.Connect())
            {
                var executions = connection.Table<ExecutionInfoRecord>();
                var query = executions.BeginQuery()
                    .AddCalculatedProcessIdFilter(tasksRequest)
                    .AddStatusFilter(tasksRequest)
                    .AddAssigneeFilter(executions, tasksRequest)
                    .AddStringFieldsFilter(executions, tasksRequest);

                // The count is taken before AddOrdering, so TotalCount, MainCount and PageCount
                // all come from the filtered query.
                var count = query.Count();
                
                var executionInfoRecords = query.AddOrdering(tasksRequest)
                                                .QueryAll();

                // The mapping and OrderWithinPage are lazy; the ToList in the initializer runs
                // them before the using block disposes the connection.
                var sharedMonitoringTasks = executionInfoRecords.Select(ToDomain)
                                                                .Select(e =>
                                                                 {
                                                                     return ToSharedMonitoringTask(e, tasksRequest.LanguageCode);
                                                                 });

                // PageCount rounds up, so a partial last page is counted: 25
                // matches with PageSize 10 give 3. A PageSize of zero throws
                // DivideByZeroException.
                return new SharedExtendedQueryResponse<SharedMonitoringTask>
                {
                    TotalCount = count,
                    MainCount = count,
                    PageCount = (count + tasksRequest.PageSize - 1) / tasksRequest.PageSize,
                    PageNumber = tasksRequest.PageNumber,

                    QueryResult = OrderWithinPage(sharedMonitoringTasks, tasksRequest).ToList()
                };
            }
        }

        /// <summary>
        /// Being an iterator, this opens no connection until enumeration starts, and the connection
        /// stays open until enumeration ends or the enumerator is disposed. Each task is paired
        /// with the record's raw PackedPublicProperties string.
        /// </summary>
        public IEnumerable<Tuple<SharedMonitoringTask, string>> GetFilteredByPublicProperties(Dictionary<string, string> propertyFilter,
                                                                                              string languageCode)
        {
            using (var connection = Store.Connect())
            {
                var executions = connection.Table<ExecutionInfoRecord>();
                var query = executions.BeginQuery()
                     .AddPackedPublicPropertiesFieldPreFilter(executions, propertyFilter);

                // ToList reads every pre-filtered row before the first yield.
                var records = query.QueryAll().ToList();
                foreach (var executionInfoRecord in records)
                {
                    var sharedMonitoringTask = ToSharedMonitoringTask(executionInfoRecord.ToDomain(Serializer), languageCode);
                    yield return Tuple.Create(sharedMonitoringTask, executionInfoRecord.PackedPublicProperties);
                }
            }
        }

        /// <summary>
        /// Re-sorts the mapped tasks in memory by their display strings. The first recognised field
        /// sets the main order and later ones refine it through OrderOrThenBy. Names other than
        /// "Application" and "TaskName" are skipped. With no fields, the incoming order is kept. A
        /// null OrderByFields throws in the foreach.
        /// </summary>
        private static IEnumerable<SharedMonitoringTask> OrderWithinPage(IEnumerable<SharedMonitoringTask> tasks, SharedMonitoringTasksRequest request)
        {
            foreach (var orderByField in request.OrderByFields)
            {
                if (orderByField.Name == "Application")
                    tasks = tasks.OrderOrThenBy(t => t.Application, orderByField.Asc);
                else if(orderByField.Name == "TaskName")
                    tasks = tasks.OrderOrThenBy(t => t.TaskName, orderByField.Asc);
            }

            return tasks;
        }

        /// <summary>
        /// Returns "" when the string or its Translations is null. Otherwise it returns the
        /// translation for lang, falling back to the first translation, then to "". For example,
        /// with translations "en" and "de" and lang "fr", the "en" value is returned.
        /// </summary>
        private static string GetValue(SharedMultilanguageString mls, string lang)
        {
            if(mls?.Translations == null)
            {
                return "";
            }
            return mls.Translations.FirstOrNone(t => t.LanguageCode == lang)
                                   .Select(t => t.Value)
                                   .Otherwise(() => mls.Translations.FirstOrNone()
                                                       .Select(t => t.Value)
                                                       .Otherwise(() => ""));
        }

        private static SharedMonitoringTask ToSharedMonitoringTask(ServerExecutionInfo execution, string lang)
        {
            SharedMonitoringTask sharedMonitoringTask = new SharedMonitoringTask();

            sharedMonitoringTask.TaskName = GetValue(execution.TaskName, lang);
            sharedMonitoringTask.Application = GetValue(execution.Title, lang);

            // ReservedBy wins over PeggedUser, and "unassigned" is used when both are null or
            // empty.
            sharedMonitoringTask.Assignee = FirstNonNullAndNonEmpty(execution.ReservedBy, execution.PeggedUser, "unassigned");
            sharedMonitoringTask.WaitingTime = CalculateWaitingTime(execution.CreationDate, execution.FinishDate); 
            sharedMonitoringTask.RunTime = CalculateRuntime(execution.PickUpDate, execution.FinishDate);             
            sharedMonitoringTask.CalculatedProcessIdentity = execution.CalculatedProcessIdentity;            
            sharedMonitoringTask.HandoverIdentity = execution.HandoverIdentity;
            sharedMonitoringTask.Status = execution.Status;
            // All three dates are formatted with the current culture. The missing pickup and
            // finish dates become the fixed texts "Not Started" and "Not Finished".
            sharedMonitoringTask.Created = execution.CreationDate.ToString(CultureInfo.CurrentCulture) ?? string.Empty;            
            sharedMonitoringTask.WorkStarted = execution.PickUpDate?.ToString(CultureInfo.CurrentCulture) ?? "Not Started";
            sharedMonitoringTask.WorkFinished = execution.FinishDate?.ToString(CultureInfo.CurrentCulture) ?? "Not Finished";
            sharedMonitoringTask.ProcessIdentity = execution.ProcessIdentity;
            sharedMonitoringTask.WorkflowIdentity = execution.WorkflowIdentity;

            return sharedMonitoringTask;
        }

        /// <summary>
        /// Returns the first argument that is neither null nor empty, or "" when none is.
        /// </summary>
        private static string FirstNonNullAndNonEmpty(params string[] strings)
        {
            foreach (var str in strings)
            {
                if(!string.IsNullOrEmpty(str))
                    return str;
            }

            return "";
        }

        /// <summary>
        /// Measures from creation to finish. For an unfinished execution it measures up to the
        /// local DateTime.Now, so the value grows on each call.
        /// </summary>
        private static string CalculateWaitingTime(DateTime creationTime, DateTime? finishTime)
        {
            if(finishTime == null)
                return GetTime(DateTime.Now - creationTime);

            return GetTime((DateTime)finishTime - creationTime);
        }

        /// <summary>
        /// Measures from pickup to finish. It returns "Not Started" before pickup and uses
        /// DateTime.Now while the work is still running.
        /// </summary>
        private static string CalculateRuntime(DateTime? pickupTime, DateTime? finishTime)
        {
            if(pickupTime == null)
                return "Not Started";

            if(finishTime == null)
                return GetTime(DateTime.Now - (DateTime)pickupTime);

            return GetTime((DateTime)finishTime - (DateTime)pickupTime);
        }

        /// <summary>
        /// Days are not capped and milliseconds are dropped. For example, 90061 seconds gives "1d
        /// 1h 1m 1s".
        /// </summary>
        private static string GetTime(TimeSpan timeSpan)
        {
            return $"{timeSpan.Days}d {timeSpan.Hours}h {timeSpan.Minutes}m {timeSpan.Seconds}s";
        }

        /// <summary>
        /// The lookup is by HandoverIdentity through ConvertSingle; [CanBeNull] marks that callers
        /// must handle a null result.
        /// </summary>
        [CanBeNull]
        public ServerExecutionInfo GetHandoverExecutionOrNull(Guid handoverIdentity)
        {
            return OnFrom.SingleOrUntypedFromExecutionInfo<ServerExecutionInfo>(executions =>
            {
                return executions.When(e => e.HandoverIdentity).IsEqualTo(handoverIdentity).ConvertSingle(ToDomain);
            });
        }

        /// <summary>
        /// Matches executions pegged to this login that are still in the Assigned status.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetAvailableByPeggedUser(string login, bool withArchive)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                var exes = executions.When(e => e.PeggedUser).IsEqualTo(login)
                    .And(e => e.Status).IsEqualTo(SharedExecutionStatus.Assigned);
                return Archivable(exes, withArchive);
            }, withArchive);
        }

        /// <summary>
        /// Matches executions reserved by this login that are in the Handled status.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetOngoingByReservingUser(string login, bool withArchive)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                var exes = executions.When(e => e.ReservedBy).IsEqualTo(login)
                    .And(e => e.Status).IsEqualTo(SharedExecutionStatus.Handled);
                return Archivable(exes, withArchive);
            }, withArchive);
        }

        public IReadOnlyCollection<ServerExecutionInfo> GetAvailableByRoles(IEnumerable<string> roles, bool withArchive)
        {
            return OnFrom.FromExecutionInfo(execution =>
            {
                // A subquery over HandoverRoleRecord collects the handover identities that carry
                // any of the given roles. Only Assigned executions that nobody has reserved are
                // kept.
                var query = execution
                    .When(e => e.HandoverIdentity)
                        .In<HandoverRoleRecord>(ctx => ctx.When(a => a.Role).IsEqualToAny(roles).Column(a => a.HandoverIdentity))
                    .And(e => e.Status).IsEqualTo(SharedExecutionStatus.Assigned)
                    .And(e => e.ReservedBy).IsEqualTo(null);

                // The two PeggedUser tests are built as their own condition and passed to And. A
                // row then counts as unpegged whether PeggedUser is "" or null, and every earlier
                // condition still applies.
                query = query.And(execution.When(e => e.PeggedUser).IsEqualTo("")
                    .Or(e => e.PeggedUser).IsEqualTo(null));

                return Archivable(query, withArchive);
            }, withArchive);
        }

        /// <summary>
        /// Matches on ExecutionGroupKeyOrEmpty, with the same archive handling as the other list
        /// queries.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetByGroupKey(Guid key, bool withArchive)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                var query = executions.When(e => e.ExecutionGroupKeyOrEmpty).IsEqualTo(key);
                return Archivable(query, withArchive);
            }, withArchive);
        }

        /// <summary>
        /// No IsArchive filter is applied, and false is passed to ExecutionOnFrom.
        /// </summary>
        public IReadOnlyCollection<ServerExecutionInfo> GetByProcessIdentity(Guid processIdentity)
        {
            return OnFrom.FromExecutionInfo(executions =>
            {
                return executions.When(e => e.ProcessIdentity).IsEqualTo(processIdentity).ConvertAll(ToDomain);
            }, false);
        }

        /// <summary>
        /// FromHandoverRole gets no archive flag; withArchive only decides whether rows with
        /// IsArchive == true are dropped.
        /// </summary>
        public IReadOnlyCollection<ServerHandoverRole> GetHandoverRoles(Guid handoverIdentity, bool withArchive)
        {
            return OnFrom.FromHandoverRole(handover =>
            {
                var q = handover.When(h => h.HandoverIdentity).IsEqualTo(handoverIdentity);
                if (!withArchive) q = q.And(a => a.IsArchive).IsEqualTo(false);
                return q.ConvertAll(ToDomain);
            });
        }
        /// <summary>
        /// Adds one HandoverRoleRecord per role without removing the handover's existing roles.
        /// roles is enumerated inside the OnFrom callback.
        /// </summary>
        public void InsertHandoverRoles(Guid handoverIdentity, IEnumerable<string> roles)
        {
            OnFrom.OnHandoverRole(handover =>
            {
                handover.InsertMany(roles.Select(role => new HandoverRoleRecord
                {
                    HandoverIdentity = handoverIdentity,
                    Role = role
                }));
            });
        }

        /// <summary>
        /// Insert and update share UpsertHandover, so inserting an existing HandoverIdentity
        /// replaces its record.
        /// </summary>
        public void InsertHandover(ServerExecutionInfo handoverExecution)
        {
            UpsertHandover(handoverExecution);
        }

        public void UpdateHandover(ServerExecutionInfo handoverExecution)
        {
            UpsertHandover(handoverExecution);
        }

        /// <summary>
        /// Works on the live store only and leaves HandoverRoleRecord rows untouched.
        /// </summary>
        private void UpsertHandover(ServerExecutionInfo handoverExecution)
        {
            using (var connection = Store.Connect())
            {
                // The transaction keeps the execution row and its translation rows consistent if
                // any step fails.
                connection.InTransaction(() =>
                {
                    connection.Table<ExecutionInfoRecord>()
                        .InsertOrReplace(ExecutionInfoRecord.FromDomain(handoverExecution, Serializer));

                    // The old TaskName rows are deleted before inserting, so languages removed
                    // from the execution do not linger.
                    connection.Table<TaskNameRecord>()
                              .When(t => t.HandoverIdentity).IsEqualTo(handoverExecution.HandoverIdentity)
                              .Delete();

                    // A null TaskName deletes the rows and inserts none. A non-null TaskName whose
                    // Translations is null throws NullReferenceException here. The Title block
                    // below follows the same rules.
                    if(handoverExecution.TaskName?.Translations.Count > 0)
                    {
                        connection.Table<TaskNameRecord>()
                                  .InsertMany(
                                       handoverExecution.TaskName.Translations.Select(t =>
                                            new TaskNameRecord
                                            {
                                                HandoverIdentity = handoverExecution.HandoverIdentity,
                                                LanguageCode = t.LanguageCode,
                                                Value = t.Value
                                            }));
                    }

                    connection.Table<TitleRecord>()
                              .When(t => t.HandoverIdentity).IsEqualTo(handoverExecution.HandoverIdentity)
                              .Delete();

                    if(handoverExecution.Title?.Translations.Count > 0)
                    {
                        connection.Table<TitleRecord>()
                                  .InsertMany(
                                       handoverExecution.Title.Translations.Select(t =>
                                            new TitleRecord
                                            {
                                                HandoverIdentity = handoverExecution.HandoverIdentity,
                                                LanguageCode = t.LanguageCode,
                                                Value = t.Value
                                            }));
                    }
                });
            }
        }

        /// <summary>
        /// Clears the handover's execution, role, task-name and title rows in one live-store
        /// transaction; ReceivedExecutionRecord rows and the archive are not touched.
        /// </summary>
        public void DeleteHandover(Guid handoverIdentity)
        {
            using (var connection = Store.Connect())
            {
                connection.InTransaction(() =>
                {
                    connection.Table<ExecutionInfoRecord>()
                        .When(e => e.HandoverIdentity).IsEqualTo(handoverIdentity)
                        .Delete();

                    connection.Table<HandoverRoleRecord>()
                        .When(h => h.HandoverIdentity).IsEqualTo(handoverIdentity)
                        .Delete();

                    connection.Table<TaskNameRecord>()
                        .When(t => t.HandoverIdentity).IsEqualTo(handoverIdentity)
                        .Delete();

                    connection.Table<TitleRecord>()
                        .When(t => t.HandoverIdentity).IsEqualTo(handoverIdentity)
                        .Delete();
                });
            }
        }

        /// <summary>
        /// Looks up a ServerReceivedExecution by ExecutionIdentity.
        /// </summary>
        public ServerReceivedExecution GetReceivedExecutionOrNull(Guid executionIdentity)
        {
            return OnFrom.FromReceivedExecution(item =>
            {
                var q = item.When(s => s.ExecutionIdentity).IsEqualTo(executionIdentity);

                // QuerySingle yields an optional row, and Otherwise turns the empty case into
                // null.
                return q.QuerySingle()
                        .Select(s => s.ToDomain())
                        .Otherwise(() => null);
            });
        }

        public void InsertReceivedExecution(ServerReceivedExecution serverReceivedExecution)
        {
            UpsertReceivedExecution(serverReceivedExecution);
        }
        
        public void UpdateReceivedExecution(ServerReceivedExecution serverReceivedExecution)
        {
            UpsertReceivedExecution(serverReceivedExecution);
        }

        /// <summary>
        /// Insert and update both go through InsertOrReplace, so either one overwrites an existing
        /// row with the same key.
        /// </summary>
        private void UpsertReceivedExecution(ServerReceivedExecution serverReceivedExecution)
        {
            OnFrom.OnReceivedExecution(item =>
            {
                item.InsertOrReplace(ReceivedExecutionRecord.FromDomain(serverReceivedExecution));
            });
        }

        /// <summary>
        /// Shared by the list queries: when withArchive is false it adds IsArchive == false before
        /// mapping each row to the domain type.
        /// </summary>
        private List<ServerExecutionInfo> Archivable(QueryBuilder<ExecutionInfoRecord> query, bool withArchive)
        {
            if (!withArchive) query = query.And(a => a.IsArchive).IsEqualTo(false);
            return query.ConvertAll(ToDomain);
        }

        /// <summary>
        /// These three members pass straight through to the ExecutionVault and never open a crud
        /// store connection.
        /// </summary>
        public ValueTask<string> SaveSerializedExecution(string serializedExecution) => Vault.WriteExecution(serializedExecution);
        public ValueTask<string> GetSerializedExecution(string fileName) => Vault.ReadExecution(fileName);
        public void DeleteSerializedExecution(string fileName) => Vault.DeleteExecution(fileName);

        private ServerHandoverRole ToDomain(HandoverRoleRecord record) => record.ToDomain();
        /// <summary>
        /// This overload needs Serializer, which is why it is an instance method passed as a method
        /// group to ConvertAll and ConvertSingle.
        /// </summary>
        private ServerExecutionInfo ToDomain(ExecutionInfoRecord record) => record.ToDomain(Serializer);
    }
}
