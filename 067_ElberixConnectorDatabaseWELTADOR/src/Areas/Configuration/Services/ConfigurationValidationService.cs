/*
 * Checks a WELTADOR10 connector configuration in two ways: static validation of its fields and a
 * live credential test. For the internal partner, TestCredentialsAsync can first ping the server
 * URL over HTTP. It restores the stored password when the fixed GUID string is passed in, then
 * queues a single-value query through the execution queue and waits for its result.
 * SpecificValidateConfigurationAsync only inspects the object and collects errors and warnings,
 * with no I/O. The constructor registers the base class name as a log category, matching the
 * logger the test writes to.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Services;

public class ConfigurationValidationService
    : ConfigurationValidationServiceBase<WELTADOR10DatabaseConnectorConfiguration>
{
    private readonly IConfigurationRepository<WELTADOR10DatabaseConnectorConfiguration> configurationRepository;
    private readonly IExecutionQueueService executionQueueService;
    private readonly IHttpClientFactory httpClientFactory;
    /// <summary>
    /// Typed to the base class, so its log category matches the name registered in the constructor.
    /// </summary>
    private readonly ILogger<ConfigurationValidationServiceBase<WELTADOR10DatabaseConnectorConfiguration>> logger;

    public ConfigurationValidationService(
        IConfigurationRepository<WELTADOR10DatabaseConnectorConfiguration> configurationRepository,
        IExecutionQueueService executionQueueService,
        IHttpClientFactory httpClientFactory,
        ILogger<ConfigurationValidationServiceBase<WELTADOR10DatabaseConnectorConfiguration>> logger,
        ILogCategoryService logCategoryService)
    {
        this.configurationRepository = configurationRepository;
        this.executionQueueService = executionQueueService;
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;

        logCategoryService.AddCategory(
            "Elberix.Connector.Service.Core.Areas.Configuration.Services.ConfigurationValidationServiceBase",
            "TestCredentials");
    }

    public override async Task<TestCredentialsResponse> TestCredentialsAsync(
        WELTADOR10DatabaseConnectorConfiguration connectorConfiguration,
        string flowUser,
        IRequestContext context,
        CancellationToken cancellationToken)
    {
        var response = new TestCredentialsResponse();

        // A null configuration is answered without any network call or logging.
        if (connectorConfiguration is null)
        {
            response.Message = "Invalid connector configuration";
            response.Success = false;
            response.ResultType = TestResultType.Error;

            return response;
        }

        try
        {
            // PING TEST
            if (context.Partner.Id == Partner.InternalPartner.Id)
            {
                // A null UseOpenIdLogin counts as not set, in line with the validator, which
                // guards null as well.
                if (string.Equals(connectorConfiguration.UseOpenIdLogin, "Yes", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Ping to connect
                    using (var client = httpClientFactory.CreateClient())
                    {
                        // Instance is passed directly as the request URI. An address GetAsync
                        // cannot use throws and ends in the catch below.
                        var pingResponse = await client.GetAsync(connectorConfiguration.Instance, cancellationToken);
                        if (pingResponse.IsSuccessStatusCode)
                        {
                            // A successful ping does not return. Control falls through to the
                            // RunAsFlowUser check and the query test, whose result then replaces
                            // this message.
                            response.Message = "Ping OK. Can not test credentials when using OpenID login";
                            response.Success = true;
                            response.ResultType = TestResultType.Success;
                        }
                        else
                        {
                            response.Message = "Ping failed. Can not test credentials when using OpenID login";
                            response.Success = false;
                            response.ResultType = TestResultType.Error;

                            return response;
                        }
                    }
                }

                // This is checked independently of the OpenID branch, so when both switches are
                // "Yes" the server is pinged twice.
                if (string.Equals(connectorConfiguration.RunAsFlowUser, "Yes", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Ping to connect. Credentials can not be tested when using RunAs flow user
                    using (var client = httpClientFactory.CreateClient())
                    {
                        var pingResponse = await client.GetAsync(connectorConfiguration.Instance, cancellationToken);
                        if (pingResponse.IsSuccessStatusCode)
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
                }
            }

            // Restore the stored password when the placeholder is given
            string operationInformation;
            // When the password equals this fixed GUID string, the saved configuration is loaded
            // by Id. Its password is written into the passed object, so the caller sees that
            // object changed.
            if (connectorConfiguration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                var newConnectorConfiguration = await configurationRepository.GetConfigurationByIdAsync(connectorConfiguration.Id, context, cancellationToken);
                connectorConfiguration.Password = newConnectorConfiguration.Password;
            }

            // OPERATE
            operationInformation = "<singleValueQuery defaultValue=\"FAILED_PLACEHOLDER\" runAs=\"\" xmlns=\"http://elberix.se/connector/database/1.0\">\n <code><![CDATA[select sysdate from dual]]></code>\n </singleValueQuery>";

            // Logs the flow user, the RunAs switch and the WELTADOR user name, but not the
            // password. The request that follows waits for the queued execution to finish.
            // FlowUser falls back to Username only when flowUser is null; an empty string is sent
            // as it is.
            logger.LogInformation(
                context,
                $"Testing credentials of flow user '{flowUser}'. RunAs='{connectorConfiguration.RunAsFlowUser}'. WELTADOR User='{connectorConfiguration.Username}'");

            // Use the provided flow user, falling back to the configured user.
            var executionResponse = await executionQueueService.AddSynchronousRequestAndWaitForResponse(
                new ExecutionRequestMessage
                {
                    OperationInformation = operationInformation,
                    TargetName = "Target",
                    ConnectorId = connectorConfiguration.Id,
                    FlowUser =
                        flowUser ??
                        connectorConfiguration.Username,
                    Parameters = "{}",
                    Username = connectorConfiguration.Username,
                    Password = connectorConfiguration.Password
                }, context, cancellationToken);

            // Example: if the query result text contains FAILED_PLACEHOLDER, the test fails even
            // though HasFailed is false.
            if (executionResponse.HasFailed || executionResponse.Response.Contains("FAILED_PLACEHOLDER"))
            {
                response.Message = "Failed to connect to WELTADOR";
                response.Success = false;
                response.ResultType = TestResultType.Error;

                return response;
            }
        }
        catch
        {
            // Any exception from the ping, the repository or the queue ends here, including
            // cancellation. The exception is neither logged nor rethrown.
            response.Message = "Failed to connect to WELTADOR";
            response.Success = false;
            response.ResultType = TestResultType.Error;

            return response;
        }

        // Reached only when the query test ran and passed, whatever the ping branches set earlier.
        response.Message = "Successfully connected to WELTADOR";
        response.Success = true;
        response.ResultType = TestResultType.Success;

        return response;
    }

    protected override Task<ConfigurationValidationResults> SpecificValidateConfigurationAsync(
        WELTADOR10DatabaseConnectorConfiguration configuration,
        bool isNewConfiguration,
        CancellationToken cancellationToken)
    {
        var results = new ConfigurationValidationResults();

        if (string.IsNullOrEmpty(configuration.Instance))
        {
            results.Errors.Add("Database Server cannot be empty");
        }
        else if (!configuration.Instance.StartsWith("http"))
        {
            results.Warnings.Add("Database Server should start with http");
        }

        // Only new configurations reject the fixed GUID string. For an existing one,
        // TestCredentialsAsync restores the saved password from the repository.
        if (isNewConfiguration &&
            configuration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
        {
            results.Errors.Add("Password has to be re-entered.");
        }

        // Null or whitespace counts as "No" for both switches; both must read "Yes", in any letter
        // case, to raise the error.
        if (!string.IsNullOrWhiteSpace(configuration.UseOpenIdLogin) &&
            !string.IsNullOrWhiteSpace(configuration.RunAsFlowUser) &&
            configuration.UseOpenIdLogin.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) &&
            configuration.RunAsFlowUser.Equals("Yes", StringComparison.InvariantCultureIgnoreCase))
        {
            results.Errors.Add("Run as Flow User can not be used when OpenId Login is enabled.");
        }

        //
        // Warnings for init command
        //
        var initCommand = configuration.InitializationCommand.ToLower(CultureInfo.InvariantCulture);
        // The command was lowered with the invariant culture first, so "SET_FND_USER_X" still
        // matches. Substring matching means the names can sit anywhere in the text.
        if (!string.IsNullOrWhiteSpace(initCommand))
        {
            if (initCommand.Contains("set_fnd_user_") || initCommand.Contains("reset_fnd_user_") || initCommand.Contains("impersonate_fnd_user_"))
            {
                results.Errors.Add("Modifying fnd_user is not allowed in the init command on WELTADOR10.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.");
            }
        }

        // Session package names only raise a warning, while the user-switching names above raise
        // errors; one command can raise both.
        if (!string.IsNullOrWhiteSpace(initCommand))
        {
            if (initCommand.Contains("fnd_session_util_api") || initCommand.Contains("fnd_session_api"))
            {
                results.Warnings.Add("Caution: Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.");
            }
        }

        //
        // Warnings for cleanup command
        //
        var cleanupCommand = configuration.CleanupCommand.ToLower(CultureInfo.InvariantCulture);
        // The cleanup command checks mirror the init command checks, with the same lowering and
        // the same names.
        if (!string.IsNullOrWhiteSpace(cleanupCommand))
        {
            if (cleanupCommand.Contains("set_fnd_user_") || cleanupCommand.Contains("reset_fnd_user_") || cleanupCommand.Contains("impersonate_fnd_user_"))
            {
                results.Errors.Add("Modifying fnd_user is not allowed in the cleanup command on WELTADOR10.\r\n\r\nUse \"Run as Flow User\" instead, and/or override the user directly in the machine step using the \"Run as User\" feature.\r\n\r\nIf \"Run as User\" is set on a machine step, it will override \"Run as Flow User\" regardless of the value you set here.");
            }
        }

        if (!string.IsNullOrWhiteSpace(cleanupCommand))
        {
            if (cleanupCommand.Contains("fnd_session_util_api") || cleanupCommand.Contains("fnd_session_api"))
            {
                results.Warnings.Add("Modifying the user session here could affect sessions used by other clients.\r\n\r\nIt's recommended to make and restore changes affecting the user session within one machine task.");
            }
        }

        // All checks are synchronous, so the result is wrapped in a completed task.
        return Task.FromResult(results);
    }
}
