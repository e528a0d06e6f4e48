/*
 * Diagnostic context for a server-side connector task run, holding workflow version, task id and
 * login. Its storage name is fixed, so every instance names the same file, and it returns 30 as
 * the day limit.
 */
using ElbeRix.Framework.Diagnostic.Contexts;
using System;

namespace ElbeRix.Framework.Diagnostic.Contexts
{
    public class ServerExecuteConnectorTaskContext : DiagnosticContext, IDedicatedStorageContext
    {
        public Guid WorkflowVersion { get; set; }
        public string ConnectorTaskId { get; set; }
        public string Login { get; set; }

        public string GetDedicatedStorageName()
        {
            return "ExecuteConnectorTaskContext.txt";
        }

        public int GetNumberOfDaysAfterWhichDeleteOldFiles()
        {
            return 30;
        }
    }
}
