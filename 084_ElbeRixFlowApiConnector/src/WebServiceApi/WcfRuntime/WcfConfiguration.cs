/*
 * Loads the system.serviceModel section group from a separate configuration file and answers the
 * endpoint and binding lookups used to build channel factories. Client endpoints are found either
 * by exact endpoint name or as the first whose contract attribute matches, and null is returned
 * when nothing matches. Addresses are assembled from the endpoint's URI, identity and headers.
 * Bindings are created by mapping the configured element type to a new binding object and applying
 * the element's settings onto it.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    public class WcfConfiguration : IWcfConfiguration
    {
        /// <summary>
        /// Read once in the constructor; every lookup queries this in-memory group.
        /// </summary>
        private readonly ServiceModelSectionGroup serviceModeGroup;
        
        public WcfConfiguration(string configurationPath)
        {
            if (string.IsNullOrEmpty(configurationPath))
            {
                throw new ArgumentException("configurationPath");
            }

            // A relative path is resolved against the folder of this assembly rather than the
            // working directory, so "wcf.config" with the assembly in C:\app\bin becomes
            // C:\app\bin\wcf.config.
            if(!Path.IsPathRooted(configurationPath))
            {
                configurationPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                                 configurationPath);
            }

            if (!File.Exists(configurationPath))
            {
                throw new FileNotFoundException(configurationPath, new FileNotFoundException(@"File not found", configurationPath));
            }
            // Opening the file through a map lets an arbitrary file be read like an application
            // config; user level None leaves out the roaming and local user files.
            var cfgMap = new System.Configuration.ExeConfigurationFileMap {ExeConfigFilename = configurationPath};
            var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(cfgMap, System.Configuration.ConfigurationUserLevel.None);
            serviceModeGroup = ServiceModelSectionGroup.GetSectionGroup(config);
        }
        
        public EndpointAddress GetServiceEndpointAddress(string endpointConfigurationName)
        {
            // Name comparison is ordinal and case-sensitive, and with duplicate names the first in
            // file order wins.
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Name == endpointConfigurationName)
                .Select(endpoint => new EndpointAddress(endpoint.Address, GetEndpointIdentity(endpoint), endpoint.Headers.Headers)).FirstOrDefault();
        }

        public EndpointAddress GetFirstServiceEndpointAddressByContract(string contract)
        {
            // The contract is compared exactly with the endpoint's contract attribute, which the
            // builder fills with the contract type's full name.
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Contract == contract)
                .Select(endpoint => new EndpointAddress(endpoint.Address, GetEndpointIdentity(endpoint), endpoint.Headers.Headers)).FirstOrDefault();
        }

        public string GetServiceEndpointConfiguration(string endpointConfigurationName)
        {
            // Returns the bindingConfiguration attribute, which GetBinding uses to pick an entry
            // in the binding section.
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Name == endpointConfigurationName).Select(endpoint => endpoint.BindingConfiguration).FirstOrDefault();
        }

        public string GetFirstServiceEndpointConfigurationByContract(string contract)
        {
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Contract == contract).Select(endpoint => endpoint.BindingConfiguration).FirstOrDefault();
        }

        public string GetBindingType(string endpointConfigurationName)
        {
            // Returns the binding attribute, a section name such as basicHttpBinding, which
            // GetBinding uses as its index.
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Name == endpointConfigurationName).Select(endpoint => endpoint.Binding).FirstOrDefault();
        }

        public string GetFirstBindingTypeByContract(string contract)
        {
            return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
                .Where(endpoint => endpoint.Contract == contract).Select(endpoint => endpoint.Binding).FirstOrDefault();
        }
        
        public Binding GetBinding(string bindingConfigurationType, string bindingConfigurationName)
        {
            var collectionElement = serviceModeGroup.Bindings[bindingConfigurationType];
            // A binding section with no configured entries yields null.
            if (collectionElement.ConfiguredBindings.Count == 0)
            {
                return null;
            }

            IBindingConfigurationElement configurationElement = null;
            // A blank name, or a section with exactly one entry, takes the first entry regardless
            // of its name. For example, with one entry named A and a request for B, entry A is
            // returned.
            if (string.IsNullOrEmpty(bindingConfigurationName) || collectionElement.ConfiguredBindings.Count == 1)
            {
                configurationElement = collectionElement.ConfiguredBindings.FirstOrDefault();
            }
            else
            {
                // Otherwise the name must match exactly, case-sensitively, and no match yields
                // null.
                configurationElement = collectionElement.ConfiguredBindings
                    .FirstOrDefault(element => element.Name.Equals(bindingConfigurationName));
            }

            if (configurationElement == null)
            {
                return null;
            }

            // A new binding of the matching type starts with default values, and
            // ApplyConfiguration copies the configured settings onto it.
            var binding = GetBinding(configurationElement);
            configurationElement.ApplyConfiguration(binding);

            return binding;
        }
        
        /// <summary>
        /// Returns the raw endpoint element by exact name, or null.
        /// </summary>
        public ChannelEndpointElement GetEndpoint(string endpointName)
        {
           return serviceModeGroup.Client.Endpoints.Cast<ChannelEndpointElement>()
            .Where(endpoint => endpoint.Name == endpointName).FirstOrDefault();  
        }
        
        /// <summary>
        /// WS2007HttpBindingElement derives from WSHttpBindingElement, so it must be tested first
        /// or a ws2007 entry would become a WSHttpBinding. Element types not listed here give null.
        /// </summary>
        private static Binding GetBinding(IBindingConfigurationElement configurationElement)
        {
            if (configurationElement is CustomBindingElement)
            {
                return new CustomBinding();
            }

            if (configurationElement is BasicHttpBindingElement)
            {
                return new BasicHttpBinding();
            }

            if (configurationElement is NetMsmqBindingElement)
            {
                return new NetMsmqBinding();
            }

            if (configurationElement is NetNamedPipeBindingElement)
            {
                return new NetNamedPipeBinding();
            }

            if (configurationElement is NetTcpBindingElement)
            {
                return new NetTcpBinding();
            }

            if (configurationElement is WSDualHttpBindingElement)
            {
                return new WSDualHttpBinding();
            }

            if (configurationElement is WS2007HttpBindingElement)
            {
                return new WS2007HttpBinding();
            }

            if (configurationElement is WSHttpBindingElement)
            {
                return new WSHttpBinding();
            }

            if (configurationElement is WSFederationHttpBindingElement)
            {
                return new WSFederationHttpBinding();
            }

            if (configurationElement is BasicHttpsBindingElement)
            {
                return new BasicHttpsBinding();
            }

            return null;
        }

        private static EndpointIdentity GetEndpointIdentity(ChannelEndpointElement element)
        {
            if (element.Identity == null)
            {
                return null;
            }

            // Identity kinds are tried in a fixed order and the first non-blank one wins, so an
            // identity with both dns and userPrincipalName set gives a DnsEndpointIdentity.
            if (!string.IsNullOrWhiteSpace(element.Identity.Dns?.Value))
            {
                return new DnsEndpointIdentity(element.Identity.Dns.Value);
            } 
            
            if (!string.IsNullOrWhiteSpace(element.Identity.Rsa?.Value))
            {
                return new RsaEndpointIdentity(element.Identity.Rsa?.Value);
            }

            if (!string.IsNullOrWhiteSpace(element.Identity.ServicePrincipalName?.Value))
            {
                return new SpnEndpointIdentity(element.Identity.ServicePrincipalName?.Value);
            }

            if (!string.IsNullOrWhiteSpace(element.Identity.UserPrincipalName?.Value))
            {
                return new UpnEndpointIdentity(element.Identity.UserPrincipalName?.Value);
            }

            // The encoded value is Base64 certificate data. The first imported certificate becomes
            // the identity, and the whole collection is kept as supporting certificates. An import
            // that yields no certificates falls through to null.
            if (!string.IsNullOrWhiteSpace(element.Identity.Certificate?.EncodedValue))
            {
                X509Certificate2Collection certificates = new X509Certificate2Collection();
                certificates.Import(System.Convert.FromBase64String(element.Identity.Certificate?.EncodedValue));
                if (certificates.Count > 0)
                {
                    return new X509CertificateEndpointIdentity(certificates[0], certificates);
                }
            }

            return null;
        }
    }
}
