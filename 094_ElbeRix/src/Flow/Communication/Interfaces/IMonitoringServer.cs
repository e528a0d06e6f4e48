/*
 * Declares monitoring calls for a token type. Task and application instance queries return
 * SharedExtendedQueryResponse pages, and per-task details, reassignment and removal are keyed by a
 * handover Guid.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IMonitoringServer<TToken> : IFlowServerGateway
	{
		FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>> GetPagedTasks(TToken session, SharedMonitoringTasksRequest tasksRequest, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Has the same handover Guid and user string parameters as ReassignTask. Neither takes a
		/// TimeMeasurement, and neither do GetTaskDetails or RemoveTask.
		/// </summary>
		FlowServerResponse<bool?> IsUserAllowedForTask(TToken session, Guid handoverIdentity, string newPeggedUser);

		FlowServerVoidResponse ReassignTask(TToken session, Guid handoverIdentity, string newPeggedUser);

		FlowServerResponse<SharedMonitoringTaskDetails> GetTaskDetails(TToken session, string languageCode, Guid handoverIdentity);
		
		/// <summary>
		/// Needs the process Guid as well as the handover Guid.
		/// </summary>
		FlowServerVoidResponse RemoveTask(TToken session, Guid handoverIdentity, Guid processId);
		
		FlowServerResponse<IEnumerable<SharedMonitoringApplication>> GetMonitoringApplications(TToken session, string languageCode, TimeMeasurement tm);
		
		FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>> GetMonitoringApplicationInstancs(TToken session, SharedMonitoredApplicationInstancesRequest request, TimeMeasurement tm);
	}
}
