/*
 * Exposes a channel factory for contract T and a method that creates IClientChannel instances from
 * it.
 */
#region Imports



using System.ServiceModel;

using System.ServiceModel.Channels;



#endregion



namespace Elberix.Connector.WcfClient

{

    public interface IWcfChannelFactoryWrapper<T>

    {

        #region Properties



        IChannelFactory<T> ChannelFactory { get; }



        #endregion



        #region Methods



        IClientChannel CreateChannel();



        #endregion

    }

}
