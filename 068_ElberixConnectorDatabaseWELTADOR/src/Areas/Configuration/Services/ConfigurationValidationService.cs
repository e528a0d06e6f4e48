/*
 * Checks WELTADOR9 connector settings and tests a configuration's credentials against the
 * database. TestCredentialsAsync may first ping the server URL. It then swaps a fixed password
 * value for the stored password and sends a single-value query through the execution queue,
 * judging the outcome by whether the query's default value comes back.
 * SpecificValidateConfigurationAsync collects errors and warnings on the server address, the
 * password and the text of the initialization and cleanup commands. Both methods can read the
 * stored password from the configuration repository and write it into the configuration object
 * they were given.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Services
{
#pragma warning disable CS1591
    /// <summary>
    /// Validates WELTADOR9 connector settings and tests credentials by running a one-value query through
    /// the execution queue.
    /// </summary>
    public class ConfigurationValidationService :
        ConfigurationValidationServiceBase<WELTADOR9DatabaseConnectorConfiguration>
    {
        /// <summary>
        /// The repository supplies stored configurations by Id. The context factory supplies the
        /// internal context that validation uses, since it has no request context of its own.
        /// </summary>
        private readonly IConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration> configurationRepository;
        private readonly IExecutionQueueService executionQueueService;
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IRequestContextFactory requestContextFactory;

        public ConfigurationValidationService(IConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration> configurationRepository,
            IExecutionQueueService executionQueueService, IHttpClientFactory httpClientFactory, IRequestContextFactory requestContextFactory)
        {
            this.configurationRepository = configurationRepository;
            this.executionQueueService = executionQueueService;
            this.httpClientFactory = httpClientFactory;
            this.requestContextFactory = requestContextFactory;
        }

        public override async Task<TestCredentialsResponse> TestCredentialsAsync(
            WELTADOR9DatabaseConnectorConfiguration? connectorConfiguration, string flowUser,
            IRequestContext context, CancellationToken cancellationToken)
        {
            var logger = new LoggerFactory().CreateLogger<ConfigurationValidationService>();

            TestCredentialsResponse response = new();

            if (connectorConfiguration == null)
            {
                response.Message = "Invalid connector configuration";
                response.Success = false;
                response.ResultType = TestResultType.Error;

                return response;
            }

            // Any exception in this block, from the HTTP call, the repository or the queue, ends
            // in the same generic failure response.
            try
            {
                // This runs only for the internal partner when RunAsFlowUser is "Yes" in any case.
                // Instance is used as the URL for a plain GET, and a non-success status returns an
                // error at once. On success the method does not return but falls through to the
                // query test, whose result sets the final message.
                if (context.Partner.Id == Partner.InternalPartner.Id && string.Equals(connectorConfiguration.RunAsFlowUser, "Yes", StringComparison.OrdinalIgnoreCase))
                {
                    using var client = httpClientFactory.CreateClient();
                    var pingResult = await client.GetAsync(connectorConfiguration.Instance, cancellationToken);

                    if (pingResult.IsSuccessStatusCode)
                    {
                        response.Message = "Ping OK. Can not test credentials when using RunAs flow user";
                        response.Success = true;
                        response.ResultType = TestResultType.Success;
                    }
                    else
                    {
                        response.Message = "Ping failed. Can not test credentials when using RunAs flow user";
                        response.Success = false;
                        response.ResultType = TestResultType.Error;
                        return response;
                    }
                }

                // When the password equals this fixed value, the saved password of the
                // configuration with the same Id is loaded with the caller's context and written
                // into the passed object before the query is sent.
                if (connectorConfiguration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
                {
                    var databaseConnector = await configurationRepository.GetConfigurationByIdAsync(connectorConfiguration.Id, context, cancellationToken);
                    connectorConfiguration.Password = databaseConnector.Password;
                }

                // Test credentials by doing a simple query check

                var testOperationInfo = "<singleValueQuery defaultValue=\"FAILED_PLACEHOLDER\" runAs=\"\" xmlns=\"http://elberix.se/connector/database/1.0\">\n <code><![CDATA[select sysdate from dual]]></code>\n </singleValueQuery>";

                // Runs synchronously through the queue under the fixed target name
                // "@testingCredentials" and flow user "local", with an empty JSON parameter object
                // and the configuration's own user and password.
                var result = await executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
                {
                    OperationInformation = testOperationInfo,
                    TargetName = "@testingCredentials",
                    ConnectorId = connectorConfiguration.Id,
                    FlowUser = "local",
                    Parameters = "{}",
                    Username = connectorConfiguration.Username,
                    Password = connectorConfiguration.Password
                }, context, cancellationToken);

                // The query declares FAILED_PLACEHOLDER as its default value, so a failed result,
                // or that text in the response, is treated as a connection failure.
                if (result.HasFailed || result.Response.Contains("FAILED_PLACEHOLDER"))
                {
                    response.Message = "Failed to connect to WELTADOR";
                    response.Success = false;
                    response.ResultType = TestResultType.Error;
                    return response;
                }

            }
            catch
            {
                // The exception is discarded, and the caller receives the same message as for a
                // failed query.
                response.Message = "Failed to connect to WELTADOR";
                response.Success = false;
                response.ResultType = TestResultType.Error;
                return response;
            }

            response.Message = "Successfully connected to WELTADOR";
            response.Success = true;
            response.ResultType = TestResultType.Success;
            return response;
        }

        protected override async Task<ConfigurationValidationResults> SpecificValidateConfigurationAsync(
            WELTADOR9DatabaseConnectorConfiguration configuration,
            bool isNewConfiguration, CancellationToken cancellationToken)
        {
            var configurationValidationResults = new ConfigurationValidationResults();

            if (string.IsNullOrEmpty(configuration.Instance))
            {
                configurationValidationResults.Errors.Add("Database Server cannot be empty");
            }
            else if (!configuration.Instance.StartsWith("http"))
            {
                configurationValidationResults.Warnings.Add("Database Server should start with http");
            }

            // The same fixed password value is an error for a new configuration. For an existing
            // one the stored password replaces it, loaded with an internal ad hoc context because
            // this method receives no request context.
            if (isNewConfiguration && configuration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                configurationValidationResults.Errors.Add("Password has to be re-entered.");
            }
            else if (configuration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                var databaseConnector = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, requestContextFactory.CreateInternalAdHocContext(), cancellationToken);
                configuration.Password = databaseConnector.Password;
            }

            // Both commands are lowercased with the invariant culture so the substring checks
            // ignore case. For example, "Fnd_Session_API.Impersonate_Fnd_User_" contains both
            // "impersonate_fnd_user_" and "fnd_session_api", so it adds one error and one warning.
            var initCommand = configuration.InitializationCommand.ToLower(CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(initCommand))
            {
                if (initCommand.Contains("set_fnd_user_") || initCommand.Contains("reset_fnd_user_") || initCommand.Contains("impersonate_fnd_user_"))
                {
                    configurationValidationResults.Errors.Add("Modifying fnd_user is not allowed in the init command on WELTADOR9.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.");
                }
            }

            // The user-change check and the session check run independently, so a single command
            // can add both an error and a warning.
            if (!string.IsNullOrWhiteSpace(initCommand))
            {
                if (initCommand.Contains("fnd_session_util_api") || initCommand.Contains("fnd_session_api"))
                {
                    configurationValidationResults.Warnings.Add("Caution: Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.");
                }
            }

            // The cleanup command goes through the same two checks as the initialization command,
            // with its own messages.
            var cleanupCommand = configuration.CleanupCommand.ToLower(CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(cleanupCommand))
            {
                if (cleanupCommand.Contains("set_fnd_user_") || cleanupCommand.Contains("reset_fnd_user_") || cleanupCommand.Contains("impersonate_fnd_user_"))
                {
                    configurationValidationResults.Errors.Add("Modifying fnd_user is not allowed in the cleanup command on WELTADOR9.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.");
                }
            }

            if (!string.IsNullOrWhiteSpace(cleanupCommand))
            {
                if (cleanupCommand.Contains("fnd_session_util_api") || cleanupCommand.Contains("fnd_session_api"))
                {
                    configurationValidationResults.Warnings.Add("Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.");
                }
            }

            return configurationValidationResults;
        }
    }
#pragma warning restore CS1591
}
