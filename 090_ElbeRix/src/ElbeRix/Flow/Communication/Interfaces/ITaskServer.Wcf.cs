/*
 * Declares task triggers that take no session token. Three of them return
 * FlowServerResponse<bool>, while ArchiveDataSource returns a void response.
 */
using Elberix.Flow.Communication.DC;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface ITaskServer
    {
        FlowServerVoidResponse ArchiveDataSource();

        FlowServerResponse<bool> ProcessEvent();

        FlowServerResponse<bool> AdSynchronizationEvent(SharedSyncSource sharedSyncSource);

        FlowServerResponse<bool> WorkflowSchedularEvent();
    }
}
