using ElbeRix.Flow.Client.Runtime.Remote;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
    public partial class RuntimeSession
    {
        /// <summary>
        /// An OpenID token a hosting page handed in for this session.
        /// </summary>
        public IMaybe<SharedOpenIdAuthenticationInfo> InjectableAccessToken { get; set; } = Actually.No<SharedOpenIdAuthenticationInfo>();

        /// <summary>
        /// The server's exchange of an external provider's code or refresh token for connector
        /// tokens, in this session's sitting.
        /// </summary>
        public IExternalTokenExchangeService CreateRemoteExternalTokenExchangeService() =>
            new RemoteExternalTokenExchangeService(SittingKey, FlowClient.CreateRemoteChannel(), FlowClient.Serializer);
    }
}
