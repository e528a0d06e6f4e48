/*
 * Declares background operations that take no session: archiving data sources, processing events,
 * directory sync per source and workflow scheduling.
 */
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface ITaskServer
	{
		FlowServerVoidResponse ArchiveDataSource();

		FlowServerResponse<bool> ProcessEvent();

		FlowServerResponse<bool> AdSynchronizationEvent(SharedSyncSource sharedSyncSource);
        FlowServerResponse<bool> WorkflowSchedularEvent();
    }
}
