/*
 * The client's gateway to the Flow server and its local state: sessions, saved and MDM
 * configuration, workflow and execution listings, and stepping an execution forward, back or
 * through replay. Step values travel as Trinkets keyed by string. Workflow tasks are begun with a
 * WorkflowTask and then waited on, ended or cancelled by Guid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common;
using ElbeRix.Workflow;
using ElbeRix.Flow.Client.Core.Services;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IFlowClientService
    {
        string ServerAddress { get; set; }
        Task<bool> HasSavedState();
        Task<Tuple<Session, bool>> GetSavedState();
        Task<bool> HasMDMConfiguration();
        Task SaveMDMConfiguration(string server, string userName, string language, string environment);
        Task<Dictionary<String, String>> ReadMDMConfiguration();
        /// <summary>
        /// Two scheduler factories; only the online one also takes whether offline data may be
        /// used.
        /// </summary>
        OnlineTaskScheduler CreateOnlineTaskScheduler(Session session, bool allowOfflineData);
        OfflineTaskScheduler CreateOfflineTaskScheduler(Session session);
        Task<Session> Authenticate(string userName, string environment, string languageCode, List<Credential> credentials);
        Task Logout(Guid token);
        Task<IEnumerable<Credential>> GetCredentials(string userName, string environment);
        Task<IEnumerable<EnvironmentInfo>> GetEnvironmentInfos();
        Task<byte[]> GetLogotypePng(string fileName);
        /// <summary>
        /// Remote files come back as a Stream, either directly or from a task;
        /// StoredBinaryStreamTrinketEx uses the async form with only the file name.
        /// </summary>
        Stream GetRemoteFile(string fileId);
        Task<Stream> GetRemoteFileAsync(string fileId);
        void DeletePrefetchFiles();
        Task DeleteOrphanExecutionFiles();
        Task<IEnumerable<WorkflowInfo>> DownloadWorkflowInfos(Session session);
        Task<IEnumerable<WorkflowInfo>> GetWorkflowInfos(Session session);
        Task<IEnumerable<ExecutionInfo>> GetExecutionsInfos(Session session);
        Task<ExecutionInfo> Start(Session session, WorkflowInfo workflowInfo, Dictionary<string, string> values);
        Task Cancel(Session session, Guid executionGuid);
        /// <summary>
        /// Replay, MoveNext and MoveToPrevious each yield an int and report through the given
        /// listener; MoveToPrevious also names the step instance to go back to.
        /// </summary>
        Task<int> Replay(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid);
        Task<int> MoveNext(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid, Dictionary<string, Trinket> values);
        Task<int> MoveToPrevious(Session session, IWorkflowExecutionListener listener, IWorkflowTaskScheduler workflowTaskScheduler, Guid executionGuid, Guid stepInstanceGuid, Dictionary<string, Trinket> values);
        Task SaveCurrentStepState(Session session, IWorkflowTaskScheduler scheduler, Guid executionGuid, Dictionary<string, Trinket> trinkets);
        Task BeginWorkflowTask(Session session, WorkflowTask workflowTask);
        Task<Trinket> EndWorkflowTask(Session session, Guid workflowTaskGuid);
        Task WaitWorkflowTask(Session session, Guid workflowTaskGuid);
        Task CancelWorkflowTask(Session session, Guid workflowTaskGuid);
        Task<bool> IsDeferred(Guid stepInstanceGuid);
        Task DeleteExecution(Session session, Guid executionGuid);
        Task RemoveExecution(Session session, Guid executionGuid, bool shouldRemoveExcecutionInfo = false);
        /// <summary>
        /// Takes a record set and an async function from row to row, and yields a RecordSetTrinket.
        /// </summary>
        Task<RecordSetTrinket> ProcessRows(RecordSetTrinket recordSet, Func<RecordTrinket, Task<RecordTrinket>> func);
        Task GoOnline(Session session);
        Task GoOffline(Session session);
        Task<List<string>> GetCollapsedCategories();
        Task SetCollapsedCategories(List<string> collapsedCategories);
        /// <summary>
        /// Deferred-task checks come per execution or per session, plus an async per-execution
        /// form.
        /// </summary>
        bool HasDeferredTasks(Session session, Guid executionGuid);
        bool HasDeferredTasks(Session session);
        Task<bool> HasDeferredTasksAsync(Session session, Guid executionGuid);
        Task TryConnection();
    }
}
