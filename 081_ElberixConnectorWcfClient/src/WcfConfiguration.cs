/*
 * Loads the system.serviceModel section group from a given configuration file and answers client
 * lookups against it. Endpoint queries scan client endpoints in file order and return a value from
 * the first element whose name or contract matches exactly, or null when none matches. GetBinding
 * turns a binding section and a configuration name into a new Binding with the configured settings
 * applied. Endpoint addresses carry an identity built from the endpoint's identity element. The
 * file is read once, in the constructor.
 */
#region Imports



using System;


using System.IO;

using System.Linq;

using System.Reflection;

using System.Security.Cryptography.X509Certificates;

using System.ServiceModel;

using System.ServiceModel.Channels;

using System.ServiceModel.Configuration;



using ConfigurationManager = System.Configuration.ConfigurationManager;

using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;

using ExeConfigurationFileMap = System.Configuration.ExeConfigurationFileMap;



#endregion



namespace Elberix.Connector.WcfClient

{
    public class WcfConfiguration : IWcfConfiguration

    {

        #region Properties



        /// <summary>
        /// The parsed serviceModel section group from the mapped file; every lookup reads from it.
        /// </summary>
        private readonly ServiceModelSectionGroup serviceModeGroup = null;



        #endregion



        #region Constructors



        public WcfConfiguration(string configurationPath)

        {

            if (string.IsNullOrEmpty(configurationPath))

            {

                throw new ArgumentException("configurationPath");

            }



            // Relative paths are resolved against the executing assembly's directory, not the
            // working directory. For example, client.config becomes the file client.config next to
            // the assembly.
            if (!Path.IsPathRooted(configurationPath))

            {

                configurationPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),

                    configurationPath);

            }



            if (!File.Exists(configurationPath))

            {

                // The outer exception's message is the path itself, and the inner exception
                // carries the file name.
                throw new FileNotFoundException(configurationPath,

                    new FileNotFoundException("File not found", configurationPath));

            }



            // The file is opened as an exe configuration mapped to that path, so it need not be
            // the application's own config file.
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(

                new ExeConfigurationFileMap { ExeConfigFilename = configurationPath }, ConfigurationUserLevel.None);



            serviceModeGroup = ServiceModelSectionGroup.GetSectionGroup(configuration);

        }



        #endregion



        #region Methods



        public EndpointAddress GetServiceEndpointAddress(string endpointConfigurationName)

        {

            // Names are compared with an exact, case-sensitive match. The address combines the
            // endpoint URI, its identity and its configured headers.
            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Name == endpointConfigurationName)

                .Select(endpoint => new EndpointAddress(endpoint.Address, GetEndpointIdentity(endpoint), endpoint.Headers.Headers))

                .FirstOrDefault();

        }



        public EndpointAddress GetFirstServiceEndpointAddressByContract(string contract)

        {

            // When several endpoints share a contract, the one listed first in the file wins.
            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Contract == contract)

                .Select(endpoint => new EndpointAddress(endpoint.Address, GetEndpointIdentity(endpoint), endpoint.Headers.Headers))

                .FirstOrDefault();

        }



        /// <summary>
        /// Returns the bindingConfiguration attribute, which names an element inside a binding
        /// section, not the binding type.
        /// </summary>
        public string GetServiceEndpointConfiguration(string endpointConfigurationName)

        {

            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Name == endpointConfigurationName)

                .Select(endpoint => endpoint.BindingConfiguration)

                .FirstOrDefault();

        }



        public string GetFirstServiceEndpointConfigurationByContract(string contract)

        {

            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Contract == contract)

                .Select(endpoint => endpoint.BindingConfiguration)

                .FirstOrDefault();

        }



        /// <summary>
        /// Returns the binding attribute, the section name such as basicHttpBinding that GetBinding
        /// uses to index Bindings.
        /// </summary>
        public string GetBindingType(string endpointConfigurationName)

        {

            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Name == endpointConfigurationName)

                .Select(endpoint => endpoint.Binding)

                .FirstOrDefault();

        }



        public string GetFirstBindingTypeByContract(string contract)

        {

            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Contract == contract)

                .Select(endpoint => endpoint.Binding)

                .FirstOrDefault();

        }



        public Binding GetBinding(string bindingConfigurationType, string bindingConfigurationName)

        {

            var collectionElement = serviceModeGroup.Bindings[bindingConfigurationType];



            // With no configured elements in the section there is nothing to apply, so null is
            // returned rather than a default binding.
            if (collectionElement.ConfiguredBindings.Count == 0)

            {

                return null;

            }



            IBindingConfigurationElement configurationElement;



            // With no name given, or only one element in the section, the first element is used
            // whatever its name. For example, asking for Secure when only Default exists yields
            // Default's settings. With two or more elements, the name must match exactly.
            if (string.IsNullOrEmpty(bindingConfigurationName) || collectionElement.ConfiguredBindings.Count == 1)

            {

                configurationElement = collectionElement.ConfiguredBindings.FirstOrDefault();

            }

            else

            {

                configurationElement = collectionElement.ConfiguredBindings.FirstOrDefault(element => element.Name.Equals(bindingConfigurationName));

            }



            if (configurationElement == null)

            {

                return null;

            }



            // A new binding of the element's kind is created, and ApplyConfiguration then fills it
            // with the element's settings.
            var binding = GetBinding(configurationElement);



            configurationElement.ApplyConfiguration(binding);



            return binding;

        }



        public ChannelEndpointElement GetEndpoint(string endpointName)

        {

            // Returns the raw configuration element for the named endpoint, or null if no endpoint
            // has that name.
            return serviceModeGroup

                .Client

                .Endpoints

                .Cast<ChannelEndpointElement>()

                .Where(endpoint => endpoint.Name == endpointName)

                .FirstOrDefault();

        }



        /// <summary>
        /// Maps a configuration element to an empty binding of the matching type. Elements of any
        /// unlisted type yield null.
        /// </summary>
        private static Binding GetBinding(IBindingConfigurationElement configurationElement)

        {

            if (configurationElement is CustomBindingElement)

            {

                return new CustomBinding();

            }

            else if (configurationElement is BasicHttpBindingElement)

            {

                return new BasicHttpBinding();

            }

            else if (configurationElement is NetMsmqBindingElement)

            {

                return new NetMsmqBinding();

            }

            else if (configurationElement is NetNamedPipeBindingElement)

            {

                return new NetNamedPipeBinding();

            }

            else if (configurationElement is NetTcpBindingElement)

            {

                return new NetTcpBinding();

            }

            else if (configurationElement is WSDualHttpBindingElement)

            {

                return new WSDualHttpBinding();

            }

            else if (configurationElement is WS2007HttpBindingElement)

            {

                // WS2007HttpBindingElement derives from WSHttpBindingElement, so it must be tested
                // first. Otherwise ws2007HttpBinding entries would produce a WSHttpBinding.
                return new WS2007HttpBinding();

            }

            else if (configurationElement is WSHttpBindingElement)

            {

                return new WSHttpBinding();

            }

            else if (configurationElement is WSFederationHttpBindingElement)

            {

                return new WSFederationHttpBinding();

            }

            else if (configurationElement is BasicHttpsBindingElement)

            {

                return new BasicHttpsBinding();

            }



            return null;

        }



        /// <summary>
        /// Takes the first non-blank identity kind, in this order: DNS, RSA, service principal
        /// name, user principal name, certificate. It returns null when there is no identity
        /// element or no value is set, and the EndpointAddress then has no identity.
        /// </summary>
        private static EndpointIdentity GetEndpointIdentity(ChannelEndpointElement element)

        {

            if (element.Identity == null)

            {

                return null;

            }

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

            if (!string.IsNullOrWhiteSpace(element.Identity.Certificate?.EncodedValue))

            {

                // The certificate value is Base64-decoded and imported, and invalid Base64 makes
                // Convert.FromBase64String throw FormatException. The first certificate becomes
                // the primary identity and the whole collection is passed as supporting
                // certificates. An empty import falls through to return null.
                var certificates = new X509Certificate2Collection();



                certificates.Import(Convert.FromBase64String(element.Identity.Certificate?.EncodedValue));



                if (certificates.Count > 0)

                {

                    return new X509CertificateEndpointIdentity(certificates[0], certificates);

                }

            }



            return null;

        }



        #endregion

    }

}
