/*
 * Forwards bring-to-front, workflow-open and heartbeat calls to a Studio endpoint over a local
 * named pipe. The pipe address ends with the sitting key, so each key reaches a separate endpoint.
 */
namespace Elberix.Flow.Studio.Launcher.Communication
{
    using Common.Communication;
    using System;
    using System.ServiceModel;

    public class StudioClient : IStudioService
    {
        private readonly IStudioService service;

        public StudioClient(Guid sittingKey)
        {
            // Binding settings come from the "StudioBinding" configuration entry.
            var binding = new NetNamedPipeBinding("StudioBinding");
            this.service = new ChannelFactory<IStudioService>(binding).CreateChannel(new EndpointAddress($"net.pipe://localhost/ElberixFlowStudio/{sittingKey}"));
        }

        public void BringToFront()
        {
            this.service.BringToFront();
        }

        public void OpenWorkflow(Guid workflowId, bool forceRefresh)
        {
            this.service.OpenWorkflow(workflowId, forceRefresh);
        }

        public void HeartBeat()
        {
            this.service.HeartBeat();
        }
    }
}
