/*
 * Maps authentication definitions between the shared communication type and the presenter's own
 * type. Convert parses the JSON extra query params into a dictionary and pulls the private_session
 * entry out as a boolean flag. It then copies the remaining fields across. Two enum converters
 * translate the definition type in each direction, and each throws on any value that has no
 * mapping.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ClientAuthenticationDefinition = ElbeRix.Flow.Client.Presenter.Shared.Authentication.ClientAuthenticationDefinition;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public static class ClientAuthenticationDefinitionConverter
    {
        /// <summary>
        /// This key is taken out of the extra query params and carried over as UsePrivateSession
        /// instead.
        /// </summary>
        private const string PrivateSessionQueryKey = "private_session";

        public static ClientAuthenticationDefinition Convert(this SharedClientAuthenticationDefinition definition)
        {
            var extraParams = JsonStringParser.Parse(definition.ExtraQueryParams);
            // bool.TryParse ignores case, so "true" or "True" gives true. "yes", "1", an
            // unparsable value or a missing key all give false.
            var usePrivateSession = extraParams.TryGetValue(PrivateSessionQueryKey, out var value) &&
                                    bool.TryParse(value, out var boolean) && boolean;

            if (extraParams.ContainsKey(PrivateSessionQueryKey))
            {
                // The entry is removed after it has been read, so the flag reaches the result only
                // as UsePrivateSession and not also in ExtraQueryParams.
                extraParams.Remove(PrivateSessionQueryKey);
            }

            return new ClientAuthenticationDefinition
            {
                AuthenticationDefinitionType = definition.AuthenticationDefinitionType.Convert(),
                AuthorityUrl = definition.AuthorityUrl,
                ClientId = definition.ClientId,
                ConnectorInstanceId = definition.ConnectorInstanceId,
                ExtraQueryParams = extraParams,
                Scopes = definition.Scopes,
                ConnectorInstanceName = definition.ConnectorInstanceName,
                PerformCodeChallenge = definition.PerformCodeChallenge,
                UsePrivateSession = usePrivateSession
            };
        }


        /// <summary>
        /// Maps the shared enum to the presenter enum member by member. Any shared value not
        /// listed, such as a newly added member, falls to the default arm and throws
        /// ProgrammerSanityException.
        /// </summary>
        private static ClientAuthenticationDefinitionType Convert(this SharedClientAuthDefinitionType type)
        {
            return type switch
            {
                SharedClientAuthDefinitionType.Connector => ClientAuthenticationDefinitionType.Connector,
                SharedClientAuthDefinitionType.Cloud => ClientAuthenticationDefinitionType.Cloud,
                SharedClientAuthDefinitionType.WellknownFlowConfigCredentialType =>
                    ClientAuthenticationDefinitionType.WellknownFlowConfigCredentialType,
                SharedClientAuthDefinitionType.WellknownFlowConfigIssuer =>
                    ClientAuthenticationDefinitionType.WellknownFlowConfigIssuer,
                _ => throw new ProgrammerSanityException("Not implemented converter for authentication type")
            };
        }

        /// <summary>
        /// This is the reverse of the private mapping above, covering the same four members and
        /// throwing the same exception for anything else.
        /// </summary>
        public static SharedClientAuthDefinitionType Convert(this ClientAuthenticationDefinitionType type)
        {
            return type switch
            {
                ClientAuthenticationDefinitionType.Connector => SharedClientAuthDefinitionType.Connector,
                ClientAuthenticationDefinitionType.Cloud => SharedClientAuthDefinitionType.Cloud,
                ClientAuthenticationDefinitionType.WellknownFlowConfigCredentialType =>
                    SharedClientAuthDefinitionType.WellknownFlowConfigCredentialType,
                ClientAuthenticationDefinitionType.WellknownFlowConfigIssuer =>
                    SharedClientAuthDefinitionType.WellknownFlowConfigIssuer,
                _ => throw new ProgrammerSanityException("Not implemented converter for authentication type")
            };
        }
    }
}
