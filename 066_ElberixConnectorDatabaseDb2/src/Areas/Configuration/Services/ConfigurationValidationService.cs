using System.Data.Common;
using IBM.Data.DB2.Core;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Db2.Areas.Execution;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Services;

public class ConfigurationValidationService : ConfigurationValidationServiceBase<Db2DatabaseConnectorConfiguration>
{
    private readonly IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository;
    private readonly ILogger<ConfigurationValidationService> logger;

    public ConfigurationValidationService(IConfigurationRepository<Db2DatabaseConnectorConfiguration> configurationRepository, ILogger<ConfigurationValidationService> logger, ILogCategoryService categoryService)
    {
        this.configurationRepository = configurationRepository;
        this.logger = logger;
        categoryService.AddCategory<ConfigurationValidationService>("ConfigValidation");
    }

    /// <summary>
    /// All three checks run, so every missing field is reported in one pass instead of stopping at
    /// the first. Warnings are always empty here.
    /// </summary>
    protected override Task<ConfigurationValidationResults> SpecificValidateConfigurationAsync(Db2DatabaseConnectorConfiguration connectorConfiguration, bool isNewConfiguration, CancellationToken cancellationToken)
    {
        var errors = new List<string>();

        if (string.IsNullOrWhiteSpace(connectorConfiguration.HostName))
        {
            errors.Add("Unable to save the configuration. HostName is mandatory.");
        }

        if (string.IsNullOrWhiteSpace(connectorConfiguration.Username))
        {
            errors.Add("Unable to save the configuration. Username is mandatory.");
        }

        if (string.IsNullOrWhiteSpace(connectorConfiguration.DatabaseName))
        {
            errors.Add("Unable to save the configuration. A Database Name is mandatory.");
        }

        return Task.FromResult(new ConfigurationValidationResults
        {
            Errors = errors,
            Warnings = []
        });
    }

    public override async Task<TestCredentialsResponse> TestCredentialsAsync(Db2DatabaseConnectorConfiguration connectorConfiguration, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken)
    {
        logger.LogInformation("Testing credentials");

        // A null configuration fails quietly with no message, unlike a connection failure, which
        // carries the exception text.
        if (connectorConfiguration == null)
        {
            return new TestCredentialsResponse { Success = false };
        }

        // If the password is the dummy placeholder, we are doing an update of an existing configuration in which the credentials are not changed. The
        // configuration editor will have used the dummy password so we need to use the stored one instead.
        if (connectorConfiguration.Password == "FD7BA789-4D47-434B-8BF1-7100F3164298")
        {
            // The placeholder password means an unchanged stored secret, so the saved record's
            // password is swapped in before connecting, only against the saved host, port and user.
            // This overwrites the password on the passed object itself.
            var storedConfig = await configurationRepository.GetConfigurationByIdAsync(connectorConfiguration.Id, requestContext, cancellationToken);
            if (storedConfig.HostName == connectorConfiguration.HostName && storedConfig.Port == connectorConfiguration.Port && storedConfig.Username == connectorConfiguration.Username)
            {
                connectorConfiguration.Password = storedConfig.Password;
            }
        }

        try
        {
            // A fresh RuntimeConfiguration is used, so the test does not depend on any running
            // session state.
            using var connection = Session.CreateConnection(connectorConfiguration, new RuntimeConfiguration());

            await connection.OpenAsync(cancellationToken);
            // Opening and closing is the whole test: success means the host and credentials were
            // accepted, and no command is run.
            connection.Close();

            return new TestCredentialsResponse { Success = true };

        }
        catch (Exception e)
        {
            // Any exception, cancellation included, becomes a failed response whose message is the
            // exception text, so nothing propagates to the caller.
            return new TestCredentialsResponse { Success = false, Message = e.Message };
        }
    }
}
