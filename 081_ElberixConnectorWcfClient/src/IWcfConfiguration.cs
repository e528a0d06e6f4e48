/*
 * Reads WCF client settings. It returns an endpoint's address, bindingConfiguration name and
 * binding type, looked up either by endpoint name or as the first endpoint for a contract. It also
 * builds a configured Binding from a binding type and a configuration name, and returns the raw
 * endpoint element.
 */
#region Imports




using System.ServiceModel;

using System.ServiceModel.Channels;

using System.ServiceModel.Configuration;



#endregion



namespace Elberix.Connector.WcfClient

{
    public interface IWcfConfiguration

    {

        EndpointAddress GetServiceEndpointAddress(string endpointConfigurationName);



        EndpointAddress GetFirstServiceEndpointAddressByContract(string contract);



        string GetServiceEndpointConfiguration(string endpointConfigurationName);



        string GetFirstServiceEndpointConfigurationByContract(string contract);



        string GetBindingType(string endpointConfigurationName);



        string GetFirstBindingTypeByContract(string contract);



        Binding GetBinding(string bindingConfigurationType, string bindingConfigurationName);



        ChannelEndpointElement GetEndpoint(string endpointName);

    }

}
