/*
 * Wraps a WCF channel factory for T; created channels are typed IClientChannel, not T.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    public interface IWcfChannelFactoryWrapper<T>
    {
        IChannelFactory<T> ChannelFactory { get; }
        IClientChannel CreateChannel();
    }
}
