using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.JsonTables;
using ElbeRix.Flow.Common;
using ElbeRix.Workflow;

namespace ElbeRix.Flow.Client.Core.Proxy
{
    public class ProxyWorkflowExecution
    {
        private readonly JsonSerializer serializer;

        private volatile WorkflowExecution cachedExecution;
        private volatile JsonWorkflowExecution cachedJsonExecution;

        public ProxyWorkflowExecution(JsonSerializer serializer)
        {
            this.serializer = serializer;

            this.cachedExecution = null;
            this.cachedJsonExecution = null;
        }

        public WorkflowExecution Create(Session session, ElbeRix.Workflow.Workflow workflow, Dictionary<string, string> values, State state)
        {
            cachedExecution = new WorkflowExecution(workflow, session.UserName, null, session.Language, session.SystemUsers,
                session.EnvironmentCustomProperties, session.UserCustomProperties,
                (values ?? new Dictionary<string, string>()).ToDictionary(x => x.Key, x => (Trinket)new StringTrinket(x.Value)),
                state != null && !state.IsOnline, false,
                ClientType, ClientSize);
            return cachedExecution;
        }

        public WorkflowExecution Load(ISQLiteConnection connection, Guid executionGuid)
        {
            return GetExecution(connection, executionGuid);
        }

        public void Insert(ISQLiteConnection connection, Session session, WorkflowExecution execution)
        {
            cachedExecution = execution;
            cachedJsonExecution = new JsonWorkflowExecution
                                  {
                                      Guid = execution.Guid.ToString(),
                                      UserName = session.UserName,
                                      Environment = session.Environment,
                                      WorkflowExecution = JsonSerializerEx.Serialize(serializer, execution)
                                  };
            connection.Insert(cachedJsonExecution);
        }

        public void Update(ISQLiteConnection connection, WorkflowExecution execution)
        {
            var jsonExecution = GetJsonExecution(connection, execution.Guid);

            jsonExecution.WorkflowExecution = JsonSerializerEx.Serialize(serializer, execution);

            connection.Update(jsonExecution);
        }

        public void ClearCache()
        {
            this.cachedExecution = null;
            this.cachedJsonExecution = null;
        }

        #region Helper Methods ====================

        private WorkflowExecution GetExecution(ISQLiteConnection connection, Guid executionGuid)
        {
            if (cachedExecution != null && cachedExecution.Guid == executionGuid)
            {
                return cachedExecution;
            }

            var jsonExecution = GetJsonExecution(connection, executionGuid);

            cachedExecution = JsonSerializerEx.Deserialize<WorkflowExecution>(serializer, jsonExecution.WorkflowExecution);
            return cachedExecution;
        }

        private JsonWorkflowExecution GetJsonExecution(ISQLiteConnection connection, Guid executionGuid)
        {
            if (cachedJsonExecution != null && cachedJsonExecution.Guid == executionGuid.ToString())
            {
                return cachedJsonExecution;
            }

            cachedJsonExecution
                = connection.Table<JsonWorkflowExecution>().FirstOrDefault(x => x.Guid == executionGuid.ToString());
            return cachedJsonExecution;
        }

        private static WorkflowExecution.ClientSizes ClientSize
        {
            get
            {
                return WorkflowExecution.ClientSizes.Small;
            }
        }

        private static WorkflowExecution.ClientTypes ClientType
        {
            get
            {
                #region compile time

#if __IOS__
                return WorkflowExecution.ClientTypes.IPhone;
#endif
#if ANDROID
                return WorkflowExecution.ClientTypes.Android;
#endif
#if WINDOWS_PHONE
                return WorkflowExecution.ClientTypes.WinPhone;
#endif
#if NETFX_CORE
                return WorkflowExecution.ClientTypes.Win8;
#endif

                #endregion

                #region runtime

                throw new Exception("Unknown client type!");

                #endregion
            }
        }

        #endregion
    }
}
