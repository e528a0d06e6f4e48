/*
 * Creates a new remote channel on every call, addressed by the flowServerAddress app setting,
 * passing false as the second argument.
 */
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using System.Web.Configuration;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services;

public class FlowServerRemoteChannelProvider : IFlowServerRemoteChannelProvider
{
    public IRemoteChannel GetFlowServerRemoteChannel()
    {
        return new WebChannelProvider().CreateRemoteChannel(WebConfigurationManager.AppSettings.Get("flowServerAddress"), false);
    }
}
