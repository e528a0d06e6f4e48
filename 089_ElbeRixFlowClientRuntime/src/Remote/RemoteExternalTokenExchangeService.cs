using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    /// <summary>
    /// Remote token exchange service.
    /// Talks to the server via <see cref="RemoteBase.PostSerialized{T}(string, System.Collections.Generic.IDictionary{string, string}, object, TimeSpan?, CancellationToken)"/>
    /// using the <c>SITTING_KEY</c> header carrying the short-GUID form of the sitting key.
    /// </summary>
    public class RemoteExternalTokenExchangeService : RemoteBase, IExternalTokenExchangeService, IFlowServerGateway
    {
        /// <summary>
        /// This is fixed when the service is created, so every exchange and refresh made through
        /// this instance is tied to the same background session.
        /// </summary>
        private readonly Guid _sittingKey;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="RemoteExternalTokenExchangeService"/>.
        /// </summary>
        /// <param name="sittingKey">The session key of the background session.</param>
        /// <param name="remoteChannel">The remote channel used to reach the background server.</param>
        /// <param name="serializer">The serializer used to exchange DTOs.</param>
        public RemoteExternalTokenExchangeService(Guid sittingKey, IRemoteChannel remoteChannel, ISerializer serializer) : base(remoteChannel, serializer, new NullDiagnosticConfiguration())
        {
            _sittingKey = sittingKey;
        }

        #endregion

        #region IExternalTokenExchangeService Members

        /// <inheritdoc/>
        public Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> ExchangeCode(SharedExternalAuthenticationExchangeRequest exchangeRequest)
        {
            // The sitting key is sent in short-GUID form, while ProxyRemoteRuntimeServer sends the
            // full Guid string. The server has to accept whichever form each endpoint uses.
            var headers = new Dictionary<string, string>
                          {
                              { "SITTING_KEY", _sittingKey.ToShortGuid() },
                          };
            // No timeout or cancellation token is passed, so the defaults in RemoteBase apply. The
            // request path names the operation, unlike the proxy's connector run, which posts to
            // an empty path.
            return PostSerialized<SharedConnectorAuthenticationInfo>("ExternalTokenExchangeRequest", headers, exchangeRequest);
        }

        /// <inheritdoc/>
        public Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> RefreshToken(SharedExternalRefreshExchangeRequest exchangeRequest)
        {
            var headers = new Dictionary<string, string>
                          {
                              { "SITTING_KEY", _sittingKey.ToShortGuid() },
                          };
            return PostSerialized<SharedConnectorAuthenticationInfo>("ExternalRefreshExchangeRequest", headers, exchangeRequest);
        }

        #endregion
    }
}
