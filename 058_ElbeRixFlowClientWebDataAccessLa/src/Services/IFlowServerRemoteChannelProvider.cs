/*
 * Provides the remote channel used to reach the Flow server.
 */
using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IFlowServerRemoteChannelProvider
    {
        IRemoteChannel GetFlowServerRemoteChannel();
    }
}
