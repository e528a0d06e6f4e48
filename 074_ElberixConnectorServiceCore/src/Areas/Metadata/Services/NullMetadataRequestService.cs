/*
 * No-op IMetadataRequestService. It reports Running with zero workers, zero partners and default
 * scaling settings. It ignores Start, Stop, error recording and worker commands, and returns empty
 * collections. It shares the poll service's logging category.
 */
using System;
using System.Collections.Generic;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    [LoggingCategory(MetadataHttpPollService.LoggingCategoryKey)]
    public class NullMetadataRequestService : IMetadataRequestService
    {
        public ServiceScalingSettings ScalingSettings => ServiceScalingSettings.Default;

        public string Name => "NullMetadataRequestService";

        public string LoggingCategory => MetadataHttpPollService.LoggingCategoryKey;
        /// <summary>
        /// Status stays Running even after Stop, because Stop does nothing.
        /// </summary>
        public WorkerManagerStatus Status => WorkerManagerStatus.Running;
        public void Start()
        {
            //intentionally left blank
        }

        public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped)
        {
            //intentionally left blank
        }

        /// <summary>
        /// Reports zero regardless of Start or Stop, matching the empty Workers list.
        /// </summary>
        public int CurrentlyRunningWorkers => 0;

        public event EventHandler<int>? RunningWorkersChanged;
        public event EventHandler? StatusChanged;

        public void AddWorkerError(Guid workerId, Guid correlationId, string error)
        {
            //intentionally left blank
        }

        /// <summary>
        /// A fresh empty list is returned on each call, so AddWorkerError never shows up here.
        /// </summary>
        public List<WorkerError> GetWorkerErrors()
        {
            return new List<WorkerError>();
        }

        /// <summary>
        /// One empty list is created with the instance, and nothing in this class adds to it.
        /// </summary>
        public IList<IWorker> Workers { get; } = new List<IWorker>();
        public bool WorkerLoggingEnabled { get; set; }

        public void StopObsoleteWorkers(IPartner serverEndpoint, HttpEndpoint endpoint)
        {
            //intentionally left blank
        }

        public void StopWorkers(IPartner serverEndpoint)
        {
            //intentionally left blank
        }

        public void EnsureNotIdle(HttpEndpoint endpoint)
        {
            //intentionally left blank
        }

        /// <summary>
        /// Zero because this class keeps no partners; StopWorkers and StopObsoleteWorkers ignore
        /// theirs.
        /// </summary>
        public int NumberOfPartners => 0;
    }
}
