/*
 * Validates Active Directory connector configurations and tests their credentials. Both paths
 * treat a fixed placeholder string in LDAPPassword as standing for the stored password, and both
 * swap in the stored value from the repository before use. Validation adds an error when a new
 * configuration carries the placeholder and a warning when an LDAP path does not start with
 * "LDAP". The credential test builds an ActiveDirectoryOperations instance and reports its
 * TestCredentials result.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Responses;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.AD.Areas.Configuration.Services
{
    public class ConfigurationValidationService : ConfigurationValidationServiceBase<Model.ADConnectorConfiguration>
    {
        private readonly IConfigurationRepository<Model.ADConnectorConfiguration> configurationRepository;
        private readonly ILogger<ConfigurationValidationService> logger;
        private readonly IRequestContextFactory requestContextFactory;

        public ConfigurationValidationService(
            IConfigurationRepository<Model.ADConnectorConfiguration> configurationRepository,
            ILogger<ConfigurationValidationService> logger,
            ILogCategoryService categoryService,
            IRequestContextFactory requestContextFactory)
        {
            this.configurationRepository = configurationRepository;
            this.logger = logger;
            this.requestContextFactory = requestContextFactory;

            // Registers the ConfigValidation log category for this service each time an instance
            // is constructed.
            categoryService.AddCategory<ConfigurationValidationService>("ConfigValidation");
        }

        protected override async Task<ConfigurationValidationResults> SpecificValidateConfigurationAsync(Model.ADConnectorConfiguration configuration, bool isNewConfiguration,  CancellationToken cancellationToken)
        {
            var validationResults = new ConfigurationValidationResults();

            // A new configuration has no stored record, so a placeholder password cannot be
            // resolved and is reported as an error.
            if (isNewConfiguration && configuration.LDAPPassword == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                validationResults.Errors.Add("Password has to be re-entered.");
            }
            else if(configuration.LDAPPassword == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                // For an existing configuration, the stored record is read under an internal ad
                // hoc context and its password is written into the object passed in, so the
                // caller's object holds the real password after validation.
                var dbConfiguration = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, requestContextFactory.CreateInternalAdHocContext(), cancellationToken);
                configuration.LDAPPassword = dbConfiguration.LDAPPassword;
            }

            if(!string.IsNullOrWhiteSpace(configuration.LDAPPath) && !configuration.LDAPPath.StartsWith("LDAP"))
            {
                validationResults.Warnings.Add("LDAP Path probably should start with 'LDAP' (upper case)");
            }

            return validationResults;
        }

        public override async Task<TestCredentialsResponse> TestCredentialsAsync(Model.ADConnectorConfiguration connectorConfiguration, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            logger.LogInformation("Testing credentials");

            // A null configuration returns a failed result without any lookup or connection.
            if(connectorConfiguration is null)
            {
                return new TestCredentialsResponse
                {
                    Success = false
                };
            }

            if (connectorConfiguration.LDAPPassword == "FD7BA789-4D47-434B-8BF1-7100F3164298")
            {
                // The placeholder stands for the stored password, which is used only against the
                // stored server and user; the lookup here runs under the caller's request context.
                var persisted = await configurationRepository.GetConfigurationByIdAsync(connectorConfiguration.Id, requestContext, cancellationToken);
                // When DomainName or LDAPUser has changed, the placeholder is left in place and
                // the test runs with the placeholder as the password.
                if (persisted.DomainName == connectorConfiguration.DomainName && persisted.LDAPUser == connectorConfiguration.LDAPUser)
                {
                    connectorConfiguration.LDAPPassword = persisted.LDAPPassword;
                }
            }

            // The connector runs with an internal execution context built around the
            // configuration, and its TestCredentials result becomes Success.
            var connector = new ActiveDirectoryOperations(Service.Core.Areas.Execution.Model.ExecutionContext<Model.ADConnectorConfiguration>.GetInternalContext(connectorConfiguration));

            return new TestCredentialsResponse
            {
                Success = connector.TestCredentials(),
            };
        }
    }
}
