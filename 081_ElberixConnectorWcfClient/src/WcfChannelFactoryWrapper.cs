/*
 * Holds a ChannelFactory<T> and a set of channel extensions, and adds every extension to each
 * channel it creates.
 */
#region Imports




using System.ServiceModel;

using System.ServiceModel.Channels;



#endregion



namespace Elberix.Connector.WcfClient

{
    internal class WcfChannelFactoryWrapper<T> : IWcfChannelFactoryWrapper<T>

    {

        #region Constructors



        public WcfChannelFactoryWrapper(ChannelFactory<T> channelFactory, IExtension<IContextChannel>[] channelExtensions)

        {

            this.channelFactory = channelFactory;

            // A null extensions array is replaced by an empty one, so CreateChannel can loop
            // without a null check.
            this.channelExtensions = channelExtensions ?? new IExtension<IContextChannel>[] { };

        }



        #endregion



        #region Properties



        public IChannelFactory<T> ChannelFactory => channelFactory;



        #endregion



        #region Fields



        private readonly ChannelFactory<T> channelFactory;

        private readonly IExtension<IContextChannel>[] channelExtensions;



        #endregion



        #region Methods



        public IClientChannel CreateChannel()

        {

            // Channels made by ChannelFactory<T> implement IClientChannel, which exposes the
            // Extensions collection. The same extension instances are added to every channel this
            // wrapper creates.
            var channel = (IClientChannel)channelFactory.CreateChannel();

            foreach (var extension in channelExtensions)

            {

                channel.Extensions.Add(extension);

            }



            return channel;

        }



        #endregion

    }

}
