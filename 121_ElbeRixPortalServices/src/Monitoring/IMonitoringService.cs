/*
 * Contract for monitoring applications, their instances, instance headers and tasks, and for
 * reassigning or removing a task. Instance and task reads take request objects and return extended
 * query responses. GetLoginsForReassigning and IsSelectedUserAllowed take the session key as a
 * string, while the other methods take a Guid.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Services.Monitoring
{
    public interface IMonitoringService
    {
        List<SharedMonitoringApplication> GetApplications(Guid sittingKey, string languageCode);

        SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetApplicationInstances(Guid sittingKey, SharedMonitoredApplicationInstancesRequest applicationInstancesRequest);

        SharedExtendedQueryResponse<SharedMonitoringTask> GetApplicationTasks(Guid sittingKey,
            SharedMonitoringTasksRequest tasksRequest);

        void ReassignTask(Guid sittingKey, Guid handoverIdentity, string newPeggedUser);

        void RemoveTask(Guid sitting, Guid handoverIdentity, Guid processId);

        Dictionary<string, string> GetLoginsForReassigning(string sittingKey);

        bool IsSelectedUserAllowed(string sittingKey, string newPeggedUser, Guid handoverIdentity, string languageCode);

        List<HeaderViewModel> GetApplicationInstanceHeader(Guid sittingKey,
            SharedMonitoredApplicationInstancesRequest applicationInstancesRequest);
    }
}
