/*
 * Reads database connector definitions from the flow server and turns them into connector DTOs and
 * connection parameters. A shared private GET helper sends the sitting key and secret as headers
 * and unwraps the envelope through the validator. The connector's configuration dictionary
 * supplies commands, timeouts, flags and credentials. When no credentials are configured, they are
 * looked up among the session's external credentials by connector name. QueryExecutionService
 * calls GetDatabaseConnectorByName and then GetDatabaseConnectionParameters to build a data
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services.ApiCall;

namespace ElbeRix.Portal.Services.Connector
{
	public class ConnectorService : IConnectorService
	{
		private readonly IResponseValidator responseValidator;

		public ConnectorService(IResponseValidator responseValidator)
		{
			this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
		}

		/// <summary>
		/// Sends the login and language of the session's current flow session, keeps only the names
		/// and sorts them by name.
		/// </summary>
		public IList<ConnectorBaseDto> GetDatabaseFlowConnectors(Guid sittingKey, IWebSession webSession)
		{
			return GetDatabaseConnectors(sittingKey, webSession.CurrentFlowSession.Login, webSession.CurrentFlowSession.LanguageCode)
				.Select(x => new ConnectorBaseDto()
				{
					Name = x.Name
				})
				.OrderBy(x => x.Name)
				.ToList();
		}

		public IList<ConnectorDto> GetExtendedDatabaseFlowConnectors(Guid sittingKey, IWebSession webSession)
		{
			var result = GetDatabaseConnectors(sittingKey, webSession.CurrentFlowSession.Login, webSession.CurrentFlowSession.LanguageCode)
				.Select(x => new ConnectorDto()
				{
					Name = x.Name,
					Configuration = x.Configuration,
				})
				.OrderBy(x => x.Name)
				.ToList();

			foreach (var item in result)
			{
				// Every connector's configuration must hold a "serverType" key; the indexer throws
				// KeyNotFoundException on the first connector without one.
				item.TypeDescription = item.SetDatabaseTypeDescription(item.Configuration["serverType"]);
			}

			return result;
		}

		/// <summary>
		/// Returns null both when the key is absent and when the lookup throws, for example on a
		/// null dictionary, so optional settings never abort the mapping.
		/// </summary>
		private static string TryGetConfigurationValue(Dictionary<string, string> configuration, string key)
		{
			try
			{
				return configuration.TryGetValue(key, out string value) ? value : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public ConnectorDto GetDatabaseConnectorByName(Guid sittingKey, string connectorName, IWebSession webSession)
		{
			var connector = GetDatabaseConnectorByName(sittingKey, webSession.CurrentFlowSession.Login, webSession.CurrentFlowSession.LanguageCode, connectorName);

			if (connector == null)
			{
				// A null result from the server becomes a plain Exception here, rather than a null
				// reference failure further down.
				throw new Exception("Connector cannot be found");
			}

			// Optional values go through TryGetConfigurationValue; a missing or non-numeric
			// timeout makes int.TryParse fail and leaves the property null. "instance" is read
			// with the indexer, so it is a required key.
			var result = new ConnectorDto()
			{
				Name = connector.Name,
				CleanupCommand = TryGetConfigurationValue(connector.Configuration, "cleanupCommand"),
				InitializationCommand = TryGetConfigurationValue(connector.Configuration, "initializationCommand"),
				ConnectionTimeout = int.TryParse(TryGetConfigurationValue(connector.Configuration, "connectionTimeout"), out var connectionTimeout) ? connectionTimeout : null,
				CommandTimeout = int.TryParse(TryGetConfigurationValue(connector.Configuration, "commandTimeout"), out var commandTimeout) ? commandTimeout : null,
				Instance = connector.Configuration["instance"]
            };
            
            if (connector.Configuration.TryGetValue("useOpenIdLogin", out string useOpenIdLogin))
            {
                // Only the exact text "YES" counts as true; "yes" or "Yes" give false.
                result.UseOpenIdLogin = useOpenIdLogin == "YES";
            }
            else
            {
                result.UseOpenIdLogin = false;
            }

			// "password" and "userName" are required keys here; reading either when it is missing
			// throws.
			var connectorPassword = connector.Configuration["password"];
			var connectorUserName = connector.Configuration["userName"];

			// The session's credentials are used only when both values are blank. If only one is
			// set, both configured values are copied as they are, so one of them stays blank.
			if (string.IsNullOrWhiteSpace(connectorPassword) && string.IsNullOrWhiteSpace(connectorUserName))
			{
				// If no external credential matches, UserName and Password stay unset.
				var userCredentials = TryGetConnectorPasswordFromExtCredentials(result.Name, webSession);

				if (userCredentials != null)
				{
					result.UserName = userCredentials.UserName;
					result.Password = userCredentials.Password;
				}
			}
			else
			{
				result.Password = connectorPassword;
				result.UserName = connectorUserName;
			}

			if (connector.Configuration.TryGetValue("runAsFlowUser", out string runAsFlowUserProperty))
			{
				result.RunAsFlowUser = runAsFlowUserProperty == "YES";
			}
			else
			{
				result.RunAsFlowUser = false;
			}

			// "pooling" and "serverType" are also read with the indexer, so both must be present.
			result.Pool = connector.Configuration["pooling"] == "YES";
			result.Type = result.SetDatabaseType(connector.Configuration["serverType"]);

			return result;
		}

		private IEnumerable<SharedPortalConnectorInfo> GetDatabaseConnectors(Guid sittingKey, string login, string languageCode)
		{
			// Login and language code are escaped, and null values are sent as empty strings.
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalConnectorsGetDatabaseConnectors?USER_NAME=" + Uri.EscapeDataString(login ?? string.Empty) + "&LANGUAGE_CODE=" + Uri.EscapeDataString(languageCode ?? string.Empty))
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<IEnumerable<SharedPortalConnectorInfo>>>();

			return responseValidator.Check(flowResult);
		}

		private SharedPortalConnectorInfo GetDatabaseConnectorByName(Guid sittingKey, string login, string languageCode, string connectorName)
		{
			var flowResult = (CommonWebConfiguration.FlowServerAddress + $"PortalConnectorsGetDatabaseConnectorByName?USER_NAME={Uri.EscapeDataString(login ?? string.Empty)}&LANGUAGE_CODE={Uri.EscapeDataString(languageCode ?? string.Empty)}&CONNECTOR_NAME={Uri.EscapeDataString(connectorName ?? string.Empty)}")
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<SharedPortalConnectorInfo>>();

			// Returns whatever Result holds; a null here is rejected by the public overload.
			return responseValidator.Check(flowResult);
		}

		private SharedExternalCredential TryGetConnectorPasswordFromExtCredentials(string connectorName, IWebSession webSession)
		{
			// Matches on Domain equal to the connector name. SingleOrDefault gives null when
			// nothing matches and throws when two credentials share that domain.
			return webSession.CurrentFlowSession.ExternalCredentials.SingleOrDefault(x => x.Domain == connectorName);
		}

		/// <summary>
		/// Copies the DTO's fields into the parameter object positionally, so the argument order
		/// must follow that constructor's parameter order.
		/// </summary>
		public DatabaseConnectionParameters GetDatabaseConnectionParameters(ConnectorDto connectorDto)
		{
			return new DatabaseConnectionParameters(
				connectorDto.Name,
				connectorDto.Type,
                connectorDto.UseOpenIdLogin,
                connectorDto.UserName,
				connectorDto.Password,
				connectorDto.RunAsFlowUser,
				connectorDto.Instance,
				connectorDto.InitializationCommand,
				connectorDto.CleanupCommand,
				connectorDto.CommandTimeout,
				connectorDto.ConnectionTimeout,
				connectorDto.Pool);
		}
	}
}
