/*
 * Authenticates or refreshes a batch of client authentication definitions, handling them one at a
 * time by definition type, and only OAuth is passed on to the injected handler. Authenticate
 * collects successful infos and throws on the first error result, while Refresh silently drops
 * errors. OpenId and Simple throw ProgrammerSanityException on both paths. An unrecognised type
 * throws when authenticating but gets AuthenticationHelper.Empty() when refreshing.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AuthenticationHelper = ElbeRix.Flow.Client.Presenter.Impl.Authentication.AuthenticationResultHelper;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public class AuthenticationHandler : IAuthenticationHandler<SharedConnectorAuthenticationInfo>
    {
        private readonly IAuthAuthenticationHandler<SharedConnectorAuthenticationInfo> _oAuthAuthenticationHandler;

        public AuthenticationHandler(IAuthAuthenticationHandler<SharedConnectorAuthenticationInfo> oAuthAuthenticationHandler)
        {
            _oAuthAuthenticationHandler = oAuthAuthenticationHandler;
        }
        
        /// <summary>
        /// Definitions are awaited in input order, so each OAuth flow finishes before the next one
        /// starts. A None result adds nothing. An error string is thrown as an Exception from
        /// inside Switch, which ends the loop and discards any infos already collected. An empty
        /// input returns an empty list.
        /// </summary>
        public async Task<IEnumerable<SharedConnectorAuthenticationInfo>> Authenticate(IAuthenticationCallbackListener callbackListener, IEnumerable<ClientAuthenticationDefinition> needsAuthentication)
        {
            var output = new List<SharedConnectorAuthenticationInfo>();
            foreach (var auth in needsAuthentication)
            {
                (await Authenticate(callbackListener, auth)).IfSome(value => 
                    value.Switch(info => output.Add(info), error => throw new Exception(error)));
            }

            return output;
        }

        /// <summary>
        /// Only OAuth produces a task. The other branches throw synchronously here, inside the
        /// caller's async loop, so the public Authenticate task faults with that exception.
        /// </summary>
        private Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> Authenticate(IAuthenticationCallbackListener callbackListener, ClientAuthenticationDefinition authenticationDefinition)
        {
            if (authenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.OAuth)
            {
                return _oAuthAuthenticationHandler.Authenticate(callbackListener, authenticationDefinition);
            }

            if (authenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.OpenId)
            {
                throw new ProgrammerSanityException("We do not support OpenId yet.");
            }

            if (authenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.Simple)
            {
                throw new ProgrammerSanityException("We do not support basic authentication yet.");
            }

            throw new ProgrammerSanityException("Invalid authentication definition, not implemented yet.");
        }

        /// <summary>
        /// Unlike Authenticate, an error result is swallowed by the empty handler. A failed refresh
        /// just leaves its entry out, so callers can get back fewer infos than they passed in.
        /// </summary>
        public async Task<IEnumerable<SharedConnectorAuthenticationInfo>> Refresh(IEnumerable<RefreshAuthentication<SharedConnectorAuthenticationInfo>> needsRefresh)
        {
            var output = new List<SharedConnectorAuthenticationInfo>();
            foreach (var refreshInfo in needsRefresh)
            {
                (await Refresh(refreshInfo)).IfSome(value =>
                    value.Switch(info => output.Add(info), error => { }));
            }

            return output;
        }

        private Task<IMaybe<Either<SharedConnectorAuthenticationInfo, string>>> Refresh(RefreshAuthentication<SharedConnectorAuthenticationInfo> refreshInfo)
        {
            if (refreshInfo.AuthenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.OAuth)
            {
                return _oAuthAuthenticationHandler.Refresh(refreshInfo);
            }

            if (refreshInfo.AuthenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.OpenId)
            {
                throw new ProgrammerSanityException("We do not support OpenId yet.");
            }

            if (refreshInfo.AuthenticationDefinition.AuthenticationDefinitionType == ClientAuthenticationDefinitionType.Simple)
            {
                throw new ProgrammerSanityException("We do not support basic authentication yet.");
            }

            // Types other than the three above are not an error here: they get
            // AuthenticationHelper.Empty() instead of the exception that Authenticate throws for
            // them.
            return Task.FromResult(AuthenticationHelper.Empty());
        }
    }
}
