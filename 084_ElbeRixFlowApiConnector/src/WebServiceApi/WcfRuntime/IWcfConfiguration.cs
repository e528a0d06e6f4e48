using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// Represents WCF configuration information
    /// </summary>
    /// <remarks>
    /// Useful for stubbing out WCF configuration in a testing environment
    /// </remarks>
    public interface IWcfConfiguration
    {
        /// <summary>
        /// Gets the service endpoint configuration
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name</param>
        /// <returns>The service endpoint configuration</returns>
        System.ServiceModel.EndpointAddress GetServiceEndpointAddress(string endpointConfigurationName);

        /// <summary>
        /// Gets the service endpoint address for a specified contract
        /// </summary>
        /// <param name="contract">The contract name</param>
        /// <returns>The service endpoint address</returns>
        System.ServiceModel.EndpointAddress GetFirstServiceEndpointAddressByContract(string contract);
        
        /// <summary>
        /// Gets the endpoint configuration for a specific endpoint
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name</param>
        /// <returns>The endpoint configuration</returns>
        string GetServiceEndpointConfiguration(string endpointConfigurationName);

        /// <summary>
        /// Gets the endpoint configuration for a specific contract
        /// </summary>
        /// <param name="contract">The contract name</param>
        /// <returns>The endpoint configuration</returns>
        string GetFirstServiceEndpointConfigurationByContract(string contract);

        /// <summary>
        /// Gets the binding type for a specific endpoint configuration
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration</param>
        /// <returns>The binding type</returns>
        string GetBindingType(string endpointConfigurationName);

        /// <summary>
        /// Gets the binding type for a specific contract
        /// </summary>
        /// <param name="contract">The contract name</param>
        /// <returns>The binding type</returns>
        string GetFirstBindingTypeByContract(string contract);

        /// <summary>
        /// Gets a service binding
        /// </summary>
        /// <param name="bindingConfigurationType">The binding configuration</param>
        /// <param name="bindingConfigurationName">The binding configuration name</param>
        /// <returns>The service binding</returns>
        Binding GetBinding(string bindingConfigurationType, string bindingConfigurationName);

        /// <summary>
        /// Gets the endpoint
        /// </summary>
        /// <param name="endpointName">The endpoint name</param>
        /// <returns>The endpoint</returns>
        ChannelEndpointElement GetEndpoint(string endpointName);
    }
}
