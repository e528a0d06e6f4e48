/*
 * Declares the four ways to get a factory wrapper for contract T: by endpoint configuration name
 * or by binding and address, each with or without an InstanceContext for duplex callbacks.
 */
#region Imports






using System.ServiceModel;

using System.ServiceModel.Channels;

using System.ServiceModel.Description;



#endregion



namespace Elberix.Connector.WcfClient

{
    public interface IChannelFactoryBuilder

    {

        IWcfChannelFactoryWrapper<T> Create<T>(string endpointConfigurationName);

        IWcfChannelFactoryWrapper<T> Create<T>(Binding binding, string address);

        IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, string endpointConfigurationName);

        IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, Binding binding, string address);

    }

}
