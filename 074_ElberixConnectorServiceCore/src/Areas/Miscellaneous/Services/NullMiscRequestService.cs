using System;
using System.Collections.Generic;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Services
{
    [LoggingCategory("MiscPollService")]
    public class NullMiscRequestService: IMiscRequestService
    {
        public ServiceScalingSettings ScalingSettings => ServiceScalingSettings.Default;

        public string Name => nameof(NullMiscRequestService);

        /// <summary>
        /// Never assigned, so this returns null even though the class attribute names a category.
        /// </summary>
        public string LoggingCategory { get; }

        /// <summary>
        /// Also never assigned, so Status stays at the enum's default value, and Workers below
        /// stays null.
        /// </summary>
        public WorkerManagerStatus Status { get; }

        public void Start() { }

        public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped) { }

        public int CurrentlyRunningWorkers => 0;

        #pragma warning disable 0067
        public event EventHandler<int> RunningWorkersChanged;
        public event EventHandler StatusChanged;
        #pragma warning restore 0067

        public void AddWorkerError(Guid workerId, Guid correlationId, string error) { }

        public List<WorkerError> GetWorkerErrors() => new List<WorkerError>();

        public IList<IWorker> Workers { get; }

        public bool WorkerLoggingEnabled { get; set; }

        public void StopObsoleteWorkers(IPartner serverEndpoint, HttpEndpoint endpoint) { }

        public void StopWorkers(IPartner serverEndpoint) { }

        public void EnsureNotIdle(HttpEndpoint endpoint) { }

        public int NumberOfPartners => 0;
    }
}
