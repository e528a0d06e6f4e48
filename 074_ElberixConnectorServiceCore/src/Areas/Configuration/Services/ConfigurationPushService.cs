/*
 * Pushes connector configurations to partner servers over HTTP when a configuration is added,
 * updated or deleted. It also re-sends configurations as updates when a partner's HTTP poll
 * registers or any partner changes. The constructor subscribes both event handlers, and they, like
 * outside callers of the three public push methods, all go through SendConfigurationChange. That
 * method lists partner endpoints, filters them by origin and authorization, and builds a
 * RawConfiguration with partner-specific values filled in. It then posts it to each partner's
 * ConfigurationChanged endpoint. The hosted-service part only captures the stopping token, which
 * every push links with the caller's token.
 */
using System.ComponentModel;
using System.Reflection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Partner.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

public class ConfigurationPushService<TConfig> : BackgroundService, IConfigurationPushService
    where TConfig : CoreConnectorConfigurationBase
{
    private readonly IEventAggregator eventAggregator;
    private readonly IConfigurationRepository<TConfig> configurationRepository;
    private readonly IPartnerSpecificSettingRepository partnerSpecificSettingRepository;
    private readonly IConnectorServiceInformation connectorServiceInformation;
    private readonly IPartnerRepository serverEndpointRepository;
    private readonly IHttpClientFactory httpClientFactory;
    private readonly IKnownTypeRepository knownTypeRepository;
    private readonly IEnvironmentService environmentService;
    private readonly ILogger<ConfigurationPushService<TConfig>> logger;
    /// <summary>
    /// Host stopping token, set in ExecuteAsync; until then it holds default, which never cancels,
    /// so pushes triggered by events that arrive earlier run without host cancellation.
    /// </summary>
    private CancellationToken cancellationToken;

    public ConfigurationPushService(
        IEventAggregator eventAggregator,
        IConfigurationRepository<TConfig> configurationRepository,
        IPartnerSpecificSettingRepository partnerSpecificSettingRepository,
        IConnectorServiceInformation connectorServiceInformation,
        IPartnerRepository serverEndpointRepository,
        IHttpClientFactory httpClientFactory,
        IKnownTypeRepository knownTypeRepository,
        IEnvironmentService environmentService,
        ILogger<ConfigurationPushService<TConfig>> logger)
    {
        this.eventAggregator = eventAggregator;
        this.configurationRepository = configurationRepository;
        this.partnerSpecificSettingRepository = partnerSpecificSettingRepository;
        this.connectorServiceInformation = connectorServiceInformation;
        this.serverEndpointRepository = serverEndpointRepository;
        this.httpClientFactory = httpClientFactory;
        this.knownTypeRepository = knownTypeRepository;
        this.environmentService = environmentService;
        this.logger = logger;

        // Both handlers are subscribed with the background-thread option, and each blocks until
        // all of its pushes have finished.
        eventAggregator
            .GetEvent<HttpPollRegisteredEvent>()
            .Subscribe(PollRegistered, ThreadOption.BackgroundThread);

        eventAggregator
            .GetEvent<PartnerUpdatedEvent>()
            .Subscribe(PartnerUpdated, ThreadOption.BackgroundThread);
    }

    /// <summary>
    /// The partner argument is not used: every stored configuration is pushed as an update with no
    /// origin, so each goes to all partner endpoints. Pushes run one after another, blocking on
    /// Result and Wait; a cancelled stopping token makes Wait throw OperationCanceledException.
    /// </summary>
    private void PartnerUpdated(IPartner partner)
    {
        foreach(var config in configurationRepository.GetAllConfigurationsAsync(cancellationToken).Result)
        {
            PushConfigurationUpdatedAsync(config, cancellationToken).Wait(cancellationToken);
        }
    }

    /// <summary>
    /// Builds a request context for the registering partner, stamped with the current UTC time and
    /// a fresh correlation id, and uses it to ask the repository which configurations apply to that
    /// partner.
    /// </summary>
    private void PollRegistered(PollRegistration obj)
    {
        var context = new Runtime.RequestContext
        {
            Partner = obj.Partner,
            Created = environmentService.DateTimeService.UtcNow,
            CorrelationId = environmentService.GuidService.NewGuid()
        };

        var configs = configurationRepository
            .GetConfigurationsAsync(context, cancellationToken).Result;
            
        // Each is pushed as an update with no origin, so it is sent to every partner endpoint, not
        // only to the one that registered; pushes run in sequence and block this thread.
        foreach(var config in configs)
        {
            PushConfigurationUpdatedAsync(config, cancellationToken).Wait(cancellationToken);
        }
    }

    /// <summary>
    /// The three public methods differ only in the change kind; originOfChangeOrNullIfFromService
    /// narrows who receives it, as the filter in SendConfigurationChange shows.
    /// </summary>
    public Task PushConfigurationAddedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner? originOfChangeOrNullIfFromService = null)
        => this.SendConfigurationChange(configuration, ConfigurationChange.Add, cancellationToken, originOfChangeOrNullIfFromService);

    public Task PushConfigurationUpdatedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner? originOfChangeOrNullIfFromService = null)
       => this.SendConfigurationChange(configuration, ConfigurationChange.Update, cancellationToken, originOfChangeOrNullIfFromService);

    public Task PushConfigurationDeletedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner? originOfChangeOrNullIfFromService = null)
         => this.SendConfigurationChange(configuration, ConfigurationChange.Delete, cancellationToken, originOfChangeOrNullIfFromService);

    /// <summary>
    /// Sends one change to the partners in turn. For each listed endpoint it applies the origin
    /// filter, then the authorization check for adds and updates. It then finds the HttpPoll
    /// ConfigurationChanged endpoint, builds the payload and posts it, logging a failure for one
    /// endpoint and moving on to the next.
    /// </summary>
    private async Task SendConfigurationChange(CoreConnectorConfigurationBase configuration, ConfigurationChange change, CancellationToken pushCancellationToken, IPartner? originOfChangeOrNullIfFromService = null)
    {
        this.logger.LogInformation("Sending update of config to all servers");

        // Links host shutdown with the caller's token, so either one cancels the endpoint listing,
        // the setting lookups and the posts.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(this.cancellationToken, pushCancellationToken);
        var endpoints = await this.serverEndpointRepository.ListAsync(cts.Token);
        foreach(var endpoint in endpoints)
        {
            // With no origin, or when the origin is the internal partner, every endpoint gets the
            // change; otherwise only the endpoint whose Id equals the origin's is kept. Example:
            // origin P2 with endpoints P1, P2, P3 sends to P2 alone.
            if (originOfChangeOrNullIfFromService != null
                && originOfChangeOrNullIfFromService.Id != Partner.Model.Partner.InternalPartner.Id
                && endpoint.Id != originOfChangeOrNullIfFromService.Id)
            {
                continue;
            }

            if(change == ConfigurationChange.Add || change == ConfigurationChange.Update)
            {
                // Only an explicit authorization entry with UsageAllowed false blocks the push; an
                // endpoint with no entry for this configuration still receives it. Deletes skip
                // this check.
                if(endpoint.ConfigurationAuthorizations.FirstOrDefault(c => c.ConfigurationId == configuration.Id) is ConfigurationAuthorization auth &&
                    !auth.UsageAllowed)
                {
                    this.logger.LogInformation($"Did not send configuration update to '{endpoint.Name}' since it is not allowed to use configuration '{configuration.Name}', ('{configuration.Id}')");

                    if(change == ConfigurationChange.Update)
                    {
                        this.logger.LogInformation($"Sending a delete to '{endpoint.Name}' since it is not allowed to use configuration '{configuration.Name}', ('{configuration.Id}')");
                        // Recursive call with the blocked endpoint as origin, so the filter above
                        // limits the delete to that endpoint unless it is the internal partner.
                        // Deletes skip the authorization check, so the recursion stops after one
                        // level.
                        await this.SendConfigurationChange(configuration, ConfigurationChange.Delete, pushCancellationToken, endpoint);
                    }
                    
                    continue;
                }
            }

            // Only the first HttpPoll integration and its first ConfigurationChanged endpoint are
            // used; a partner lacking either is logged as an error and skipped.
            var httpIntegration = endpoint.IntegrationTypes.OfType<Partner.Model.HttpPoll>().FirstOrDefault();
            if (httpIntegration == null)
            {
                this.logger.LogError($"Failed to send configuration update to '{endpoint.Name}' since it has no HttpPoll integration"); 
                continue;
            }
            
            var httpIntegrationEndpoint = httpIntegration.Endpoints.FirstOrDefault(ep => ep.EndpointKind == EndpointKind.ConfigurationChanged);
            if(httpIntegrationEndpoint == null)
            {
                this.logger.LogError($"Failed to send configuration update to '{endpoint.Name}'. It has HttpPoll integration, but no defined endpoint that can receive configuration updates");
                continue;
            }

            var client = this.httpClientFactory.CreateClient();
            // Built inside the loop, so each endpoint gets its own RawConfiguration object. Null
            // Tags become an empty string, and a null authentication part leaves both its
            // dictionary and its type null.
            var rawConfiguration = new RawConfiguration
            {
                Id = configuration.Id,
                Name = configuration.Name,
                Species = configuration.Species,
                Description = configuration.Description,
                Tags = configuration.Tags ?? string.Empty,
                ConnectorServiceId = this.connectorServiceInformation.Id,
                Configuration = configuration.ToDictionary(),
                RequiresAuthentication = configuration.RequiresAuthentication,
                RuntimeClientAuthentication = configuration.RuntimeClientAuthentication?.ToDictionary(),
                RuntimeAuthenticationType = configuration.RuntimeClientAuthentication?.Type,
                DesignTimeClientAuthentication = configuration.DesignTimeClientAuthentication?.ToDictionary(),
                DesignTimeAuthenticationType = configuration.DesignTimeClientAuthentication?.Type
            };

            // A runtime authentication type of OpenId is sent as None, while the runtime
            // authentication dictionary itself is still included.
            if(rawConfiguration.RuntimeAuthenticationType == "OpenId")
            {
                rawConfiguration.RuntimeAuthenticationType = "None";
            }

            // handle partner specific settings            
            var partnerSpecificSettings = configuration.GetType().GetProperties()
                .Where(p => p.GetCustomAttribute<PartnerSpecificSettingAttribute>() is not null)
                .ToList();

            // Reflection uses the configuration's runtime type, so properties declared on derived
            // configuration classes are found; this lookup is repeated for every endpoint.
            if (partnerSpecificSettings.Any())
            {
                // replace all partner specific settings with the values for the partner
                foreach (var partnerSpecificSetting in partnerSpecificSettings)
                {
                    var userConfigurableAttribute = partnerSpecificSetting.GetCustomAttribute<UserConfigurableAttribute>();

                    // The dictionary key comes from UserConfigurableAttribute.Id, not from the
                    // property name; a partner-specific property without that attribute is logged
                    // as critical and left as ToDictionary produced it.
                    if (!(userConfigurableAttribute?.Id).HasValue)
                    {
                        this.logger.LogCritical("Partner specific configuration element lacks UserConfigurableAttribute");
                        continue;
                    }

                    var settingId = userConfigurableAttribute!.Id;

                    // Looks up the value stored for this configuration, setting and partner; when
                    // that yields null, the property's DefaultValueAttribute value is used as a
                    // string.
                    var configValue = await this.partnerSpecificSettingRepository.GetPartnerSpecificSettingValue(configuration.Id, settingId, endpoint.Id, cts.Token);

                    configValue ??= partnerSpecificSetting.GetCustomAttribute<DefaultValueAttribute>()?.Value?.ToString();

                    // Overwrites the key even when both lookups gave null, so the partner receives
                    // a null entry rather than the service-wide value.
                    rawConfiguration.Configuration[settingId] = configValue;
                }
            }

            // ChangedBy carries this connector service's display name, FlowUser is fixed to N/A,
            // and each post gets a new correlation id.
            var syncRequest = new ConfigurationSynchronizationRequestMessage
            {
                Change = change,
                RawConfiguration = rawConfiguration,
                CorrelationId = this.environmentService.GuidService.NewGuid(),
                ChangedBy = this.connectorServiceInformation.DisplayName,
                CreationTime = this.environmentService.DateTimeService.UtcNow,
                FlowUser = "N/A"
            };

            // Only the post is guarded: a non-success status is logged as an error, and any
            // exception, cancellation included, is logged as critical, so the remaining endpoints
            // are still tried.
            try
            {
                var response = await client.PostConnectorServiceMessage(httpIntegrationEndpoint, syncRequest, this.knownTypeRepository.KnownTypes, cts.Token);
                if(!response.IsSuccessStatusCode)
                {
                    this.logger.LogError($"Failed to send configuration update to '{endpoint.Name}'");
                }
            }
            catch(Exception ex)
            {
                this.logger.LogCritical(ex, "Failed to push config update");
            }
        }
    }

    /// <summary>
    /// Does no looping work; it stores the stopping token and completes at once, since pushes are
    /// driven by events and direct calls.
    /// </summary>
    protected override Task ExecuteAsync(CancellationToken stoppingToken)
    {
        this.cancellationToken = stoppingToken;
        return Task.CompletedTask;
    }

    /// <summary>
    /// After base disposal, removes the poll-registration subscription so later registrations no
    /// longer trigger pushes.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        this.eventAggregator.GetEvent<HttpPollRegisteredEvent>().Unsubscribe(PollRegistered);
    }
}
