/*
 * Declares four synchronous task-trigger calls for archiving, event processing, directory sync and
 * workflow scheduling. They return responses directly rather than Tasks.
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
