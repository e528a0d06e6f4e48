/*
 * Builds WCF channel factories for a contract T from one of three sources: a named client endpoint
 * in IWcfConfiguration, the first endpoint whose contract equals T's full name, or a binding and
 * address passed in directly. Every path creates a DuplexChannelFactory<T> when an InstanceContext
 * is given and a plain ChannelFactory<T> otherwise. It then applies the endpoint behaviors held by
 * the builder and wraps the factory and the channel extensions in a WcfChannelFactoryWrapper<T>.
 * The same behavior and extension instances go to every factory this builder creates.
 */
#region Imports




using System.Collections.Generic;

using System.Linq;

using System.ServiceModel;

using System.ServiceModel.Channels;

using System.ServiceModel.Description;



#endregion



namespace Elberix.Connector.WcfClient

{
    public class ChannelFactoryBuilder : IChannelFactoryBuilder

    {

        #region Fields



        private readonly IWcfConfiguration wcfConfiguration;

        /// <summary>
        /// Endpoint behaviors added to every factory. The array must not be null, because
        /// ApplyBehaviors enumerates it with Where, which throws on a null source. Null entries in
        /// the array are skipped.
        /// </summary>
        private readonly IEndpointBehavior[] behaviors;

        private readonly IExtension<IContextChannel>[] channelExtensions;



        #endregion



        #region Constructors



        public ChannelFactoryBuilder(

            IWcfConfiguration wcfConfiguration,

            IEndpointBehavior[] behaviors,

            IExtension<IContextChannel>[] channelExtensions)

        {

            this.wcfConfiguration = wcfConfiguration;

            this.behaviors = behaviors;

            this.channelExtensions = channelExtensions;

        }



        #endregion



        #region Methods



        public IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, string endpointConfigurationName)

        {

            string configurationName;

            string bindingType;

            EndpointAddress address;



            // A blank name selects the first client endpoint whose contract attribute equals
            // typeof(T).FullName, for example My.Contracts.IOrderService.
            if (string.IsNullOrWhiteSpace(endpointConfigurationName))

            {

                var contractName = typeof(T).FullName;

                // configurationName receives the endpoint's bindingConfiguration name and
                // bindingType its binding section name, such as netTcpBinding; GetBinding needs
                // both.
                configurationName = wcfConfiguration.GetFirstServiceEndpointConfigurationByContract(contractName);

                bindingType = wcfConfiguration.GetFirstBindingTypeByContract(contractName);

                address = wcfConfiguration.GetFirstServiceEndpointAddressByContract(contractName);



            }

            else

            {

                configurationName = wcfConfiguration.GetServiceEndpointConfiguration(endpointConfigurationName);

                bindingType = wcfConfiguration.GetBindingType(endpointConfigurationName);

                address = wcfConfiguration.GetServiceEndpointAddress(endpointConfigurationName);

            }



            var binding = wcfConfiguration.GetBinding(bindingType, configurationName);



            var channelFactory = instanceContext != null

                ? new DuplexChannelFactory<T>(instanceContext, binding, address)

                : new ChannelFactory<T>(binding, address);



            ApplyBehaviors(channelFactory, behaviors);



            return new WcfChannelFactoryWrapper<T>(channelFactory, channelExtensions);

        }



        public IWcfChannelFactoryWrapper<T> Create<T>(InstanceContext instanceContext, Binding binding, string address)

        {

            var channelFactory = instanceContext != null

                ? new DuplexChannelFactory<T>(instanceContext, binding, address)

                : new ChannelFactory<T>(binding, address);



            ApplyBehaviors(channelFactory, behaviors);



            return new WcfChannelFactoryWrapper<T>(channelFactory, channelExtensions);

        }



        private static void ApplyBehaviors<T>(ChannelFactory<T> channelFactory, IEndpointBehavior[] behaviors)

        {

            foreach (var behavior in behaviors.Where(b => b != null))

            {

                // Endpoint.Behaviors is keyed by type and rejects a second entry of the same type.
                // Any behavior of that exact runtime type is therefore removed first. If the array
                // holds two behaviors of one type, the later one wins.
                if (channelFactory.Endpoint.Behaviors.Contains(behavior.GetType()))

                {

                    channelFactory.Endpoint.Behaviors.Remove(behavior.GetType());

                }

                channelFactory.Endpoint.Behaviors.Add(behavior);

            }

        }



        public IWcfChannelFactoryWrapper<T> Create<T>(string endpointConfigurationName)

        {

            return this.Create<T>((InstanceContext)null, endpointConfigurationName);

        }



        public IWcfChannelFactoryWrapper<T> Create<T>(Binding binding, string address)

        {

            return this.Create<T>(null, binding, address);

        }



        #endregion

    }

}
