/*
 * Builds WELTADOR 10 connections from a stored configuration and a request's runtime settings.
 * CreateConnection chooses the credentials and decides which request values go along. It then
 * hands everything, with the instance and connection timeout, to WELTADOR10ADO.
 */
using System.Data;
using ElbeRix.Flow.Connector.Database.WELTADOR10;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Pooling;
using Elberix.Connector.Runtime.Model;
using Elberix.Connector.Runtime.Services;
using Weltador.Fnd.AccessProvider;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Model
{
    /// <summary>
    /// Unopened WELTADOR connections for a configuration and a request: pooled per sign-in by 008,
    /// one of its own for an OpenID sign-in.
    /// </summary>
    public class ConnectionFactory : IConnectionFactory<WELTADOR10DatabaseConnectorConfiguration, WELTADORRuntimeConfiguration, IDbConnection>
    {
        private readonly Pool<FndConnection> pool;
        private readonly IDateTimeService dateTimeService;

        public ConnectionFactory(Pool<FndConnection> pool, IDateTimeService dateTimeService)
        {
            this.pool = pool;
            this.dateTimeService = dateTimeService;
        }

        public IDbConnection CreateConnection(WELTADOR10DatabaseConnectorConfiguration configuration, WELTADORRuntimeConfiguration runtimeConfiguration)
        {
            // Without a global user the request's credentials sign in.
            var globalUser = !string.IsNullOrEmpty(configuration.Username);
            // When either session command has non-whitespace text, the flow user id is passed; a
            // command made only of spaces counts as none.
            var usesSessionCommands = !string.IsNullOrWhiteSpace(configuration.InitializationCommand) || !string.IsNullOrWhiteSpace(configuration.CleanupCommand);

            // Credentials come as a pair: with Username "svc" set, the configured password goes
            // too, even if the request brought its own. The options match exactly, so "yes" or
            // "true" leaves the flow user or access token out as null.
            return WELTADOR10ADO.GetFndAPConnection(configuration.Name,
                globalUser ? configuration.Username : runtimeConfiguration.User,
                globalUser ? configuration.Password : runtimeConfiguration.Password,
                configuration.Instance,
                usesSessionCommands ? runtimeConfiguration.FlowUserId : null,
                configuration.RunAsFlowUser == "Yes" ? runtimeConfiguration.FlowUserId : null,
                configuration.UseOpenIdLogin == "Yes" ? runtimeConfiguration.AccessToken : null,
                configuration.ConnectionTimeout);
        }
    }
}
