/*
 * Runs the connector's miscellaneous operations: the service manages workers, and each worker
 * answers one misc request message by switching on the concrete type of the request it carries.
 * The handled types are credential tests, task and management UI retrieval, service status, task
 * migration and connector service information. CreateNewWorker hands the service's own
 * dependencies to every new worker, with the service itself passed in as the worker manager.
 * Failures are returned as a response with HasFailed and ErrorMessage set, not thrown, so every
 * request gets a reply carrying its operation and correlation id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Migration.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using Elberix.Connector.ApiConnector.Shared.Misc.Responses;
using Elberix.Connector.ApiConnector.Shared.Misc.Requests;
using Elberix.EventAggregator;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Services
{
    [LoggingCategory(LoggingCategoryKey)]
    public class MiscExecutionService<TConfig> :
        ExecutionServiceBase, IMiscExecutionService
        where TConfig : CoreConnectorConfigurationBase, new()

    {
        /// <summary>
        /// The same constant feeds both the LoggingCategory attribute on the class and the
        /// LoggingCategory property, so the two always match.
        /// </summary>
        public const string LoggingCategoryKey = "MiscExecutionService";
        private readonly IConfigurationValidationService<TConfig> configurationValidationService;
        private readonly IConfigurationRepository<TConfig> configurationRepository;
        private readonly IMigrationService<TConfig> migrationService;
        /// <summary>
        /// The queue service and event aggregator also go to the base constructor; they are kept
        /// here as well so they can be handed to each worker created in CreateNewWorker.
        /// </summary>
        private readonly IMiscQueueService miscQueueService;
        private readonly IUIRepository uiRepository;
        private readonly IConnectorServiceInformation connectorServiceInformation;
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Only stores dependencies; the environment service, logger and scaling settings are given
        /// only to the base class and are read back through its EnvironmentService, Logger and
        /// CancellationToken members.
        /// </summary>
        public MiscExecutionService(
            IConfigurationValidationService<TConfig> configurationValidationService,
            IConfigurationRepository<TConfig> configurationRepository,
            IMigrationService<TConfig> migrationService,
            IMiscQueueService miscQueueService,
            IUIRepository uiRepository,
            IEnvironmentService environmentService,
            IConnectorServiceInformation connectorServiceInformation,
            IEventAggregator eventAggregator,
            ILogger<MiscExecutionService<TConfig>> logger,
            IScalingSettingsRepository scalingSettingsRepository
            ) : base(miscQueueService, logger, eventAggregator, environmentService, scalingSettingsRepository)
        {

            this.configurationValidationService = configurationValidationService;
            this.configurationRepository = configurationRepository;
            this.migrationService = migrationService;
            this.miscQueueService = miscQueueService;
            this.uiRepository = uiRepository;
            this.connectorServiceInformation = connectorServiceInformation;
            this.eventAggregator = eventAggregator;
        }

        public override string Name => "Misc Execution";

        public override string LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// Each call builds a fresh worker that shares this service's repositories and services,
        /// uses this instance as its IWorkerManager, and receives the service-wide cancellation
        /// token.
        /// </summary>
        protected override IWorker CreateNewWorker() => new MiscExecutionWorker(miscQueueService, uiRepository, configurationRepository, migrationService, connectorServiceInformation, configurationValidationService, this, EnvironmentService, Logger, eventAggregator, CancellationToken);

        /// <summary>
        /// Worker that turns MiscOperationRequestMessage into MiscOperationResponseMessage; it
        /// holds the repositories needed by the individual operations and no other state between
        /// jobs.
        /// </summary>
        private sealed class MiscExecutionWorker : QueueWorkerBase<MiscRequestQueueItem, MiscResponseQueueItem, MiscOperationRequestMessage, MiscOperationResponseMessage>
        {
            private readonly IUIRepository uiRepository;
            private readonly IConfigurationRepository<TConfig> configurationRepository;
            private readonly IMigrationService<TConfig> migrationService;
            private readonly IConnectorServiceInformation connectorServiceInformation;
            private readonly IConfigurationValidationService<TConfig> configurationValidationService;

            public MiscExecutionWorker(
                IMiscQueueService queueService,
                IUIRepository repository,
                IConfigurationRepository<TConfig> configurationRepository,
                IMigrationService<TConfig> service,
                IConnectorServiceInformation connectorServiceInformation,
                IConfigurationValidationService<TConfig> validationService,
                IWorkerManager manager, IEnvironmentService environmentService, ILogger logger, IEventAggregator eventAggregator, CancellationToken cancellationToken)
                : base(queueService, manager, environmentService, logger, eventAggregator, cancellationToken)
            {
                this.uiRepository = repository;
                this.configurationRepository = configurationRepository;
                this.migrationService = service;
                this.connectorServiceInformation = connectorServiceInformation;
                this.configurationValidationService = validationService;
            }

            /// <summary>
            /// Handles one message: it logs who asked for which operation, builds the reply, fills
            /// Response from the matching case, and converts any escaping exception into HasFailed
            /// with the exception's message.
            /// </summary>
            protected override async Task<MiscOperationResponseMessage> InternalDoJob(MiscOperationRequestMessage miscRequest, IRequestContext requestContext, CancellationToken cancellationToken)
            {
                this.Logger.LogInformation(miscRequest.CorrelationId, requestContext.Partner, $"Request for misc operation '{miscRequest.Operation}', by '{miscRequest.FlowUser}'");
                // Operation and CorrelationId are set before any work, so even a failed reply can
                // be matched to its request.
                var miscResponseMessage = new MiscOperationResponseMessage()
                {
                    Operation = miscRequest.Operation,
                    CorrelationId = miscRequest.CorrelationId
                };
                try
                {
                    // A request of any other type matches no case, so the message is returned with
                    // Response unset and HasFailed still false.
                    switch (miscRequest.Request)
                    {
                        case TestCredentialsRequest testCredentialsRequest:
                            miscResponseMessage.Response = await TestCredentialsAsync(testCredentialsRequest, miscRequest.FlowUser, requestContext, cancellationToken);
                            break;
                        case GetTaskUIRequest getTaskUIRequest:
                            try
                            {
                                // The task UI is looked up with the caller's own user, role and
                                // information-only flag taken from the inner request.
                                var data = await this.uiRepository.GetConfigurationUI(getTaskUIRequest.FlowUser, getTaskUIRequest.FlowRole, getTaskUIRequest.InformationOnly, requestContext, cancellationToken);
                                // A missing UI is not an exception here; it becomes a failure
                                // reply with a fixed message.
                                if (data != null)
                                {
                                    // Editor fields are copied one by one into the shared model,
                                    // Version comes from the running connector rather than the
                                    // stored UI, and a null AdditionalFiles list becomes an empty
                                    // array so callers never see null.
                                    miscResponseMessage.Response = new GetTaskUIResponse
                                    {
                                        CorrelationId = miscRequest.CorrelationId,
                                        FileName = data.FileName,
                                        IsCompressed = data.IsCompressed,
                                        Editor = new Elberix.Connector.Shared.Misc.Model.Editor
                                        {
                                            Name = data.Editor.Name,
                                            Version = data.Editor.Version,
                                            Assembly = data.Editor.Assembly,
                                            AssemblyVersion = data.Editor.AssemblyVersion,
                                            Settings = data.Editor.Settings
                                        },
                                        Version = connectorServiceInformation.Version,
                                        UIKind = data.UIKind,
                                        UIData = data.Binary,
                                        AdditionalFiles = data.AdditionalFiles != null ?
                                            data.AdditionalFiles.Select(af => new Elberix.Connector.Shared.Misc.Model.AdditionalFile()
                                            {
                                                Version = af.Version,
                                                Data = af.Binary,
                                                FileName = af.FileName
                                            }).ToArray() : Array.Empty<Elberix.Connector.Shared.Misc.Model.AdditionalFile>()
                                    };
                                }
                                else
                                {
                                    miscResponseMessage.HasFailed = true;
                                    miscResponseMessage.ErrorMessage = "Task Configuration UI not found";
                                }
                            }
                            catch (Exception e)
                            {
                                // This inner catch logs the exception as critical and reports it
                                // with the exception text after a line break, so UI lookup errors
                                // never reach the outer catch.
                                this.Logger.LogCritical(e, requestContext, e.Message);
                                miscResponseMessage.HasFailed = true;
                                miscResponseMessage.ErrorMessage = "Task Configuration UI not found.\r\n" + e.Message;
                            }
                            break;

                        case GetManagementUIRequest getTaskUIRequest:
                            try
                            {
                                // A blank or whitespace role defaults to "mgmt" before the lookup;
                                // this overwrites FlowRole on the request object itself, so later
                                // readers of the request see the default too.
                                if (string.IsNullOrWhiteSpace(getTaskUIRequest.FlowRole)) getTaskUIRequest.FlowRole = "mgmt";
                                var data = await this.uiRepository.GetConfigurationUI(getTaskUIRequest.FlowUser, getTaskUIRequest.FlowRole, getTaskUIRequest.InformationOnly, requestContext, cancellationToken);
                                if (data != null)
                                {
                                    miscResponseMessage.Response = new GetManagementUIResponse
                                    {
                                        CorrelationId = miscRequest.CorrelationId,
                                        FileName = data.FileName,
                                        IsCompressed = data.IsCompressed,
                                        Editor = new Elberix.Connector.Shared.Misc.Model.Editor
                                        {
                                            Name = data.Editor.Name,
                                            Version = data.Editor.Version,
                                            Assembly = data.Editor.Assembly,
                                            AssemblyVersion = data.Editor.AssemblyVersion,
                                            Settings = data.Editor.Settings
                                        },
                                        Version = connectorServiceInformation.Version,
                                        UIKind = data.UIKind,
                                        UIData = data.Binary,
                                        AdditionalFiles = data.AdditionalFiles != null ?
                                            data.AdditionalFiles.Select(af => new Elberix.Connector.Shared.Misc.Model.AdditionalFile()
                                            {
                                                Version = af.Version,
                                                Data = af.Binary,
                                                FileName = af.FileName
                                            }).ToArray() : Array.Empty<Elberix.Connector.Shared.Misc.Model.AdditionalFile>()
                                    };
                                }
                                else
                                {
                                    miscResponseMessage.HasFailed = true;
                                    miscResponseMessage.ErrorMessage = "Management UI not found";
                                }
                            }
                            catch (Exception e)
                            {
                                this.Logger.LogCritical(e, requestContext, e.Message);
                                miscResponseMessage.HasFailed = true;
                                miscResponseMessage.ErrorMessage = "Management  UI not found.\r\n" + e.Message;
                            }
                            break;

                        case GetServiceStatusRequest _:
                            // The reply carries only the correlation id and no other data.
                            miscResponseMessage.Response = new GetServiceStatusResponse() { CorrelationId = miscRequest.CorrelationId };
                            break;

                        case TaskMigrationRequest taskMigrationRequest:
                            miscResponseMessage.Response = await MigrateTaskAsync(taskMigrationRequest, miscRequest.FlowUser, requestContext, cancellationToken);
                            break;

                        // Unlike the other cases, this reply takes its correlation id from the
                        // inner request instead of the outer message.
                        case Elberix.Connector.ApiConnector.Shared.Misc.Requests.GetConnectorServiceInformationRequest serviceInformationRequest:
                            miscResponseMessage.Response = new Elberix.Connector.ApiConnector.Shared.Misc.Responses.GetConnectorServiceInformationResponse
                            {
                                CorrelationId = serviceInformationRequest.CorrelationId,
                                DisplayName = this.connectorServiceInformation.DisplayName,
                                Description = this.connectorServiceInformation.Description,
                                Species = this.connectorServiceInformation.Species,
                                SpeciesFriendlyName = this.connectorServiceInformation.SpeciesFriendlyName,
                                Version = this.connectorServiceInformation.Version,
                                VersionSuffix = this.connectorServiceInformation.VersionSuffix,
                                IsPrerelease = this.connectorServiceInformation.IsPrerelease
                            };
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the credential test and migration paths end up here; they
                    // are not logged, and only e.Message reaches the caller.
                    miscResponseMessage.HasFailed = true;
                    miscResponseMessage.ErrorMessage = e.Message;
                }
                return miscResponseMessage;
            }

            /// <summary>
            /// Migration runs in three steps: find the target connector configuration, upgrade the
            /// task config from the request's FromVersion against it, then add any extra variable
            /// mappings declared by the UI editor settings.
            /// </summary>
            private async Task<TaskMigrationResponse> MigrateTaskAsync(TaskMigrationRequest taskMigrationRequest, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken)
            {
                // ToConnectorId must name a stored configuration; if none is found, the reply
                // reports failure with the id in the message and no migrated config.
                var existingConfig = await this.configurationRepository.GetConfigurationByIdAsync(taskMigrationRequest.ToConnectorId, requestContext, cancellationToken);
                if (existingConfig == null)
                {
                    return new TaskMigrationResponse
                    {
                        CorrelationId = taskMigrationRequest.CorrelationId,
                        MigratedTaskConfig = null,
                        ErrorMessage = $"Configuration with id '{taskMigrationRequest.ToConnectorId.ToString()}' is not known",
                        MigrationFailed = true
                    };
                }

                // The flow user is passed through so the migration service can act on behalf of
                // the requesting user.
                MigrateTaskResults migrationResults = await this.migrationService.UpgradeTask(taskMigrationRequest.TaskConfig, existingConfig, taskMigrationRequest.FromVersion, flowUser, requestContext, cancellationToken);

                // On a failed upgrade only the service's error message is forwarded;
                // MigratedTaskConfig is left at its default.
                if (migrationResults.MigrationFailed)
                {
                    return new TaskMigrationResponse
                    {
                        CorrelationId = taskMigrationRequest.CorrelationId,
                        ErrorMessage = migrationResults.ErrorMessage,
                        MigrationFailed = true
                    };
                }

                // The UI is fetched with an empty user and role in information-only mode, used
                // here only to read editor settings.
                var ui = await this.uiRepository.GetConfigurationUI("", "", true, requestContext, cancellationToken);
                if (ui?.Editor?.Settings != null &&
                    ui.Editor.Settings.ContainsKey("AdditionalMappings"))
                {
                    // The setting is a semicolon-separated list, so "a;b" gives ["a","b"]; Split
                    // keeps empty entries, so "a;;b" also yields an empty string.
                    var additionalMappings = ui.Editor.Settings["AdditionalMappings"].Split(';');

                    // Union appends only mappings not already present, in first-seen order:
                    // existing ["x","a"] plus ["a","b"] gives ["x","a","b"]; with no existing
                    // mappings the split array is used as is.
                    migrationResults.Results.VariableMappings = migrationResults.Results.VariableMappings == null
                        ? additionalMappings
                        : migrationResults.Results.VariableMappings.Union(additionalMappings).ToArray();
                }

                // On success ErrorMessage is an empty string rather than null.
                return new TaskMigrationResponse
                {
                    CorrelationId = taskMigrationRequest.CorrelationId,
                    MigratedTaskConfig = migrationResults.Results,
                    ErrorMessage = string.Empty,
                    MigrationFailed = false
                };
            }

            /// <summary>
            /// Builds a TConfig from the dictionary sent with the request, applies any credential
            /// overrides and the connector id, then asks the validation service to test it.
            /// </summary>
            private async Task<TestCredentialsResponse> TestCredentialsAsync(TestCredentialsRequest testCredentialsRequest, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken)
            {
                // Without a configuration dictionary nothing is validated; the error is logged and
                // a reply with Success false is returned.
                if (testCredentialsRequest.Configuration == null)
                {
                    this.Logger.LogError("Test credentials request without any connector configuration specified");
                    return new TestCredentialsResponse()
                    {
                        CorrelationId = testCredentialsRequest.CorrelationId,
                        Success = false
                    };
                }

                var configuration = ConnectorConfigurationBase.FromDictionary<TConfig>(testCredentialsRequest.Configuration);

                // Overrides apply only when the value is non-null; an empty string still replaces
                // the stored username.
                if (testCredentialsRequest.OverrideUsername != null)
                {
                    configuration.OverrideUsername(testCredentialsRequest.OverrideUsername);
                }

                // The same rule holds for the password: null keeps the configured value and any
                // other value replaces it.
                if (testCredentialsRequest.OverridePassword != null)
                {
                    configuration.OverridePassword(testCredentialsRequest.OverridePassword);
                }

                // The id is set after the dictionary is parsed, so the request's ConnectorId wins
                // over any id held in the dictionary.
                configuration.Id = testCredentialsRequest.ConnectorId;

                var response = await this.configurationValidationService.TestCredentialsAsync(configuration, flowUser, requestContext, cancellationToken);
                // The validation service's reply is reused, with its correlation id replaced by
                // the request's so the caller can match it.
                response.CorrelationId = testCredentialsRequest.CorrelationId;
                return response;
            }
        }
    }
}
