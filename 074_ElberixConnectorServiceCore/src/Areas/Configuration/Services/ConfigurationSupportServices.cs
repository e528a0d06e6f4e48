/*
 * Gives the service three views of the stored configurations of one connector type.
 * BasicConfigurationSupportService and ConfigurationOverview read the repository and hand out slim
 * or untyped copies, and ConfigurationOverview also runs a credential test as the internal
 * partner. ConfigurationExecutionService is a worker manager whose workers take configuration
 * synchronization requests from the queue, validate them, add, update or delete through the
 * repository, push each stored change and answer with a response message. The workers share the
 * manager's dependencies and its cancellation token.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.EventAggregator;
using PartnerModel = Elberix.Connector.Service.Core.Areas.Partner.Model.Partner;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>The stored configurations of type T, seen without their type.</summary>
public class BasicConfigurationSupportService<T>(IConfigurationRepository<T> repository) : IBasicConfigurationSupportService
    where T : CoreConnectorConfigurationBase
{
    /// <summary>
    /// Only Id, Name and Tags are carried over; the description and connection values stay behind.
    /// </summary>
    private static ConnectorConfigurationSlim ToSlim(T configuration) => new() { Id = configuration.Id, Name = configuration.Name, Tags = configuration.Tags };

    /// <summary>
    /// Reads every stored configuration, not the request-scoped set, and is false when none has the
    /// id.
    /// </summary>
    public async Task<bool> ConfigurationExists(Guid configurationId, CancellationToken cancellationToken)
        => (await repository.GetAllConfigurationsAsync(cancellationToken)).Any(c => c.Id == configurationId);

    /// <summary>
    /// Unlike the two id lookups, this goes through the request context, so the list holds what the
    /// repository returns for that caller.
    /// </summary>
    public async Task<List<ConnectorConfigurationSlim>> ListConfigurations(IRequestContext requestContext, CancellationToken cancellationToken)
        => (await repository.GetConfigurationsAsync(requestContext, cancellationToken)).Select(ToSlim).ToList();

    /// <summary>
    /// Null when no configuration has the id.
    /// </summary>
    public async Task<ConnectorConfigurationSlim> GetById(Guid configurationId, CancellationToken cancellationToken)
        => (await repository.GetAllConfigurationsAsync(cancellationToken)).Where(c => c.Id == configurationId).Select(ToSlim).FirstOrDefault();
}

/// <summary>
/// All configurations of the connector's own type, and a connection test through its
/// validation service.
/// </summary>
public class ConfigurationOverview<T>(IConfigurationRepository<T> repository, IConfigurationValidationService<T> validationService, IRequestContextFactory requestContextFactory, IEnvironmentService environmentService)
    : IConfigurationOverviewService where T : CoreConnectorConfigurationBase, new()
{
    public async Task<IList<ConnectorConfigurationBase>> GetAllConfigurationsAsync(CancellationToken token)
        => (await repository.GetAllConfigurationsAsync(token)).Cast<ConnectorConfigurationBase>().ToList();

    /// <summary>
    /// The cast to T throws InvalidCastException when c is a configuration of another type.
    /// </summary>
    public async Task<TestConnectionResults> TestConnection(ConnectorConfigurationBase c, CancellationToken token)
    {
        // A new correlation GUID and the internal partner, so the test runs as the service itself;
        // no Flow user is passed on.
        var requestContext = requestContextFactory.CreateContext(environmentService.GuidService.NewGuid(), PartnerModel.InternalPartner, token);
        var response = await validationService.TestCredentialsAsync((T)c, null, requestContext, token);
        // Any result type but Success counts as a failed test; the message passes through
        // unchanged.
        return new TestConnectionResults { Success = response.ResultType == TestResultType.Success, Message = response.Message };
    }
}

/// <summary>
/// Applies the configuration changes the partners send (create, update, delete of a
/// configuration of type TConfig) and answers each.
/// </summary>
[LoggingCategory(LoggingCategoryKey)]
public class ConfigurationExecutionService<TConfig>(
    IConfigurationQueueService queueService,
    IConfigurationRepository<TConfig> configurationRepository,
    IConfigurationValidationService<TConfig> validationService,
    IConfigurationPushService pushService,
    IEnvironmentService environmentService,
    IEventAggregator eventAggregator,
    ILogger<ConfigurationExecutionService<TConfig>> logger,
    IScalingSettingsRepository scalingSettingsRepository)
    : ExecutionServiceBase(queueService, logger, eventAggregator, environmentService, scalingSettingsRepository), IConfigurationExecutionService
    where TConfig : CoreConnectorConfigurationBase, new()
{
    /// <summary>
    /// One constant feeds both the attribute and LoggingCategory, so the two names cannot drift
    /// apart.
    /// </summary>
    public const string LoggingCategoryKey = "ConfigurationExecutionService";

    public override string Name => "Configuration Execution";

    public override string LoggingCategory => LoggingCategoryKey;

    /// <summary>
    /// Each new worker gets the manager's dependencies and cancellation token, and the manager
    /// itself as its IWorkerManager.
    /// </summary>
    protected override IWorker CreateNewWorker()
        => new ConfigurationExecutionWorker(queueService, configurationRepository, validationService, pushService, this, EnvironmentService, Logger, EventAggregator, CancellationToken);

    private sealed class ConfigurationExecutionWorker(
        IConfigurationQueueService queueService,
        IConfigurationRepository<TConfig> configurationRepository,
        IConfigurationValidationService<TConfig> validationService,
        IConfigurationPushService pushService,
        IWorkerManager manager,
        IEnvironmentService environmentService,
        ILogger logger,
        IEventAggregator eventAggregator,
        CancellationToken cancellationToken)
        : QueueWorkerBase<ConfigurationRequestQueueItem, ConfigurationResponseQueueItem, ConfigurationSynchronizationRequestMessage, ConfigurationSynchronizationResponseMessage>(queueService, manager, environmentService, logger, eventAggregator, cancellationToken)
    {
        /// <summary>
        /// Looks up whether the configuration exists, then deletes it, or validates and adds or
        /// updates it, pushes a stored change and fills the response; the repository's int result
        /// decides both the push and HasFailed.
        /// </summary>
        protected override async Task<ConfigurationSynchronizationResponseMessage> InternalDoJob(ConfigurationSynchronizationRequestMessage request, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            // The pages hand the typed configuration over; a partner sends its raw values.
            var configuration = request is InternalConfigurationSynchronizationRequestMessage<TConfig> internalRequest ? internalRequest.Configuration : FromRaw(request.RawConfiguration);
            // Correlation id and change echo the request so the sender can pair the answer with
            // it.
            var response = new ConfigurationSynchronizationResponseMessage
            {
                CorrelationId = request.CorrelationId,
                Change = request.Change,
                ConfigurationId = configuration.Id,
                CreationTime = EnvironmentService.DateTimeService.UtcNow
            };

            // Exists decides add versus update, whether a delete does anything and, inverted, the
            // isNewConfiguration flag given to validation.
            var exists = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, requestContext, cancellationToken) != null;
            // Both Delete and Deleted remove the configuration.
            var delete = request.Change is ConfigurationChange.Delete or ConfigurationChange.Deleted;
            int result;
            if (delete)
            {
                // Deleting an absent configuration gives 0: nothing is pushed and the response is
                // not marked failed.
                result = exists ? await configurationRepository.DeleteByIdAsync(configuration.Id, request.ChangedBy, requestContext, cancellationToken) : 0;
            }
            else
            {
                var validation = await validationService.ValidateConfigurationAsync(configuration, !exists, cancellationToken);
                response.ValidationErrors.AddRange(validation.Errors);
                // Any validation error ends the job here: nothing is stored or pushed, and
                // HasFailed and ErrorMessage stay unset.
                if (response.ValidationErrors.Count > 0)
                    return response;
                result = exists
                    ? await configurationRepository.UpdateConfigurationAsync(configuration, request.ChangedBy, new(), requestContext, cancellationToken)
                    : await configurationRepository.AddConfigurationAsync(configuration, request.ChangedBy, new(), requestContext, cancellationToken);
            }

            // Each stored change goes to the partners; one a partner asked for goes back to that partner only.
            if (result > 0)
                await (delete ? pushService.PushConfigurationDeletedAsync(configuration, cancellationToken, requestContext.Partner)
                    : exists ? pushService.PushConfigurationUpdatedAsync(configuration, cancellationToken, requestContext.Partner)
                    : pushService.PushConfigurationAddedAsync(configuration, cancellationToken, requestContext.Partner));

            // Result above 0 means stored, 0 means nothing changed and below 0 means failure; for
            // example -1 sets HasFailed and the message names the configuration.
            response.HasFailed = result < 0;
            response.ErrorMessage = result < 0 ? $"Configuration '{configuration.Name}' could not be saved" : null;
            return response;
        }

        /// <summary>
        /// Builds the typed configuration from the raw values dictionary, then sets the identity
        /// fields from the raw message.
        /// </summary>
        private static TConfig FromRaw(RawConfiguration raw)
        {
            var configuration = ConnectorConfigurationBase.FromDictionary<TConfig>(raw.Configuration);
            // Set after FromDictionary, so these values win over anything the dictionary put into
            // the same fields.
            configuration.Id = raw.Id;
            configuration.Name = raw.Name;
            configuration.Description = raw.Description;
            configuration.Tags = raw.Tags;
            return configuration;
        }
    }
}
