#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Connector.Service.Core.Startup
{
    /// <summary>
    /// Options merged by the core service upon startup.
    /// </summary>
    public class StartupOptions
    {
        public List<WorkerManagerActivation> WorkerManagerActivations { get; set; } = new List<WorkerManagerActivation>();
        /// <summary>
        /// Defaults to starting. A manager is skipped only when an activation names exactly
        /// typeof(T) with StartManager false. One false entry wins over any true duplicates, and a
        /// null list starts everything.
        /// </summary>
        public bool ShouldStartWorkerManager<T>()
        {
            if (WorkerManagerActivations == null)
            {
                return true;
            }
            return !WorkerManagerActivations.Any(a=>a.WorkerManagerInterface == typeof(T) && !a.StartManager);
        }
    }

    /// <summary>
    /// Defines whether WorkerManagers are to be started or not
    /// </summary>
    public class WorkerManagerActivation
    {
        public Type WorkerManagerInterface { get; set; }
        public bool StartManager { get; set; }
    }
}
