/*
 * Builds wrapped WCF channel factories for contract T, either from a named endpoint configuration
 * or from an explicit binding and address. The overloads taking an InstanceContext also carry one,
 * the object WCF uses for duplex callbacks.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    public interface IChannelFactoryBuilder
    {
        IWcfChannelFactoryWrapper<T> Create<T>(string endpointConfigurationName);
        IWcfChannelFactoryWrapper<T> Create<T>(Binding binding, string address);
        IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, string endpointConfigurationName);
        IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, Binding binding, string address);
    }
}
