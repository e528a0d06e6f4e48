/*
 * Builds WCF client channel factories for a service contract type, either from endpoint and
 * binding entries read through an IWcfConfiguration or from a binding and address passed in
 * directly. Each factory is then wrapped together with the channel extensions to attach. Every
 * path chooses a duplex factory when an InstanceContext is passed and a plain one otherwise, then
 * installs the endpoint behaviors before wrapping. The wrapper's CreateChannel adds the extensions
 * to each new channel it creates.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    public class ChannelFactoryBuilder : IChannelFactoryBuilder
    {
        private readonly IWcfConfiguration wcfConfiguration;
        private readonly IEndpointBehavior[] behaviors;
        private readonly IExtension<IContextChannel>[] channelExtensions;

        /// <summary>
        /// Supplies an empty behavior list and no configuration or channel extensions; the wrapper
        /// replaces a null extension array with an empty one.
        /// </summary>
        public ChannelFactoryBuilder() : this(null, new IEndpointBehavior[0], null)
        {
        }

        public ChannelFactoryBuilder(IWcfConfiguration wcfConfiguration, IEndpointBehavior[] behaviors, IExtension<IContextChannel>[] channelExtensions)
        {
            this.wcfConfiguration = wcfConfiguration;
            this.behaviors = behaviors;
            this.channelExtensions = channelExtensions;
        }

        public IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, string endpointConfigurationName)
        {
            string serviceEndpointConfigurationName;
            string bindingType;
            EndpointAddress endpointAddress;

            // A blank name selects the first client endpoint whose contract attribute equals the
            // full name of T, so a contract type Sample.IOrders matches contract="Sample.IOrders".
            // Otherwise the endpoint, binding type and binding configuration are all looked up by
            // endpoint name.
            if (string.IsNullOrWhiteSpace(endpointConfigurationName))
            {
                var contract = typeof(T).FullName;

                serviceEndpointConfigurationName = wcfConfiguration.GetFirstServiceEndpointConfigurationByContract(contract);
                bindingType = wcfConfiguration.GetFirstBindingTypeByContract(contract);
                endpointAddress = wcfConfiguration.GetFirstServiceEndpointAddressByContract(contract);
            }
            else
            {
                serviceEndpointConfigurationName = wcfConfiguration.GetServiceEndpointConfiguration(endpointConfigurationName);
                bindingType = wcfConfiguration.GetBindingType(endpointConfigurationName);
                endpointAddress = wcfConfiguration.GetServiceEndpointAddress(endpointConfigurationName);
            }

            // The binding type is the binding section name taken from the endpoint, and the
            // endpoint's bindingConfiguration picks an entry inside that section.
            var binding = wcfConfiguration.GetBinding(bindingType, serviceEndpointConfigurationName);
            ChannelFactory<T> channelFactory;

            // A callback instance context means the contract has a callback side, so a duplex
            // factory is needed to host it.
            if (instanceContext != null)
            {
                channelFactory = new DuplexChannelFactory<T>(instanceContext, binding, endpointAddress);
            }
            else
            {
                channelFactory = new ChannelFactory<T>(binding, endpointAddress);
            }

            ApplyBehaviors(channelFactory, behaviors);

            return new WcfChannelFactoryWrapper<T>(channelFactory, channelExtensions);
        }

        public IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, Binding binding, string address)
        {
            ChannelFactory<T> channelFactory;

            if (instanceContext != null)
            {
                channelFactory = new DuplexChannelFactory<T>(instanceContext, binding, address);
            }
            else
            {
                channelFactory = new ChannelFactory<T>(binding, address);
            }

            ApplyBehaviors(channelFactory, behaviors);

            return new WcfChannelFactoryWrapper<T>(channelFactory, channelExtensions);
        }

        private static void ApplyBehaviors<T>(ChannelFactory<T> channelFactory, IEndpointBehavior[] behaviors)
        {
            // Null entries are skipped. The endpoint behavior collection is keyed by type and
            // rejects a second item of the same type, so an existing behavior of that exact type
            // is removed first. If the array holds two behaviors of one type, the later one ends
            // up installed.
            foreach (var b in behaviors.Where(b => b != null))
            {
                if (channelFactory.Endpoint.Behaviors.FirstOrDefault(t => t.GetType() == b.GetType()) != null)
                {
                    channelFactory.Endpoint.Behaviors.Remove(b.GetType());
                }
                channelFactory.Endpoint.Behaviors.Add(b);
            }
        }

        public IWcfChannelFactoryWrapper<T> Create<T>(string endpointConfigurationName) 
            => Create<T>((InstanceContext)null, endpointConfigurationName);

        public IWcfChannelFactoryWrapper<T> Create<T>(Binding binding, string address) 
            => Create<T>(null, binding, address);
    }

    internal class WcfChannelFactoryWrapper<T> : IWcfChannelFactoryWrapper<T>
    {
        private readonly ChannelFactory<T> channelFactory;
        private readonly IExtension<IContextChannel>[] channelExtensions;

        public WcfChannelFactoryWrapper(ChannelFactory<T> channelFactory, IExtension<IContextChannel>[] channelExtensions)
        {
            this.channelFactory = channelFactory;
            this.channelExtensions = channelExtensions ?? new IExtension<IContextChannel>[0];
        }

        public IChannelFactory<T> ChannelFactory => channelFactory;

        public IClientChannel CreateChannel()
        {
            // The factory returns T; the cast relies on WCF channels also implementing
            // IClientChannel, which makes Open, Close, Abort and Extensions reachable.
            var channel = (IClientChannel)channelFactory.CreateChannel();

            foreach (var channelExtension in channelExtensions)
            {
                channel.Extensions.Add(channelExtension);
            }

            return channel;
        }
    }
}
