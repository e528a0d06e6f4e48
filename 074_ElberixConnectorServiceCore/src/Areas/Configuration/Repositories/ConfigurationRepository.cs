/*
 * Stores versioned connector configurations through EF Core and caches the domain objects read
 * back, per partner, in an IMemoryCache. Each row has a start time (TST) and an end time (TET),
 * and only a row whose TET is null counts as active. Updates and deletes close the active row by
 * setting TET, then insert a new row, except UpdateConfigurationInternalAsync, which edits the
 * active row in place. Cache keys are the configuration id string with the partner id appended, so
 * every write removes the keys for the listed partners and the built-in partners before or around
 * the change. Every write publishes an added, updated or deleted event through the event
 * aggregator.
 */
using PartnerSpecificSetting = Elberix.Connector.Service.Core.Areas.Configuration.Model.PartnerSpecificSetting;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using Elberix.EventAggregator;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

/// <summary>
/// Repository class for Configuration chores
/// </summary>
public class ConfigurationRepository<TConfiguration, TConfigurationDb, TConnectorDbContext> :
	IConfigurationRepository<TConfiguration>, ICanCacheData
	where TConfiguration : CoreConnectorConfigurationBase, new()
	where TConfigurationDb : ConnectorConfigurationBase<TConfiguration>, new()
	where TConnectorDbContext : Microsoft.EntityFrameworkCore.DbContext
{
	/// <summary>
	/// Holds domain objects under the key id string plus partner id; a read without a partner uses
	/// the bare id string.
	/// </summary>
	private readonly IMemoryCache cache;
	private readonly IDataProtector? protector;
	private readonly IPartnerManagementQueueService partnerManagementQueueService;
	private readonly IEventAggregator eventAggregator;
	private readonly IDbContextFactory<TConnectorDbContext> dbContextFactory;
	private readonly IEnvironmentService environmentService;
	private readonly IPartnerSpecificSettingRepository partnerSpecificSettingRepository;
	protected readonly ILogger<ConfigurationRepository<TConfiguration, TConfigurationDb, TConnectorDbContext>> Log;

	public ConfigurationRepository(IMemoryCache cache, IDataProtectionProvider dataProtectionProvider, IConnectorServiceInformation serviceInformation,
		IPartnerManagementQueueService partnerManagementQueueService, IEventAggregator eventAggregator,
		IDbContextFactory<TConnectorDbContext> dbContextFactory, IEnvironmentService environmentService,
		IPartnerSpecificSettingRepository partnerSpecificSettingRepository, ILogger<ConfigurationRepository<TConfiguration, TConfigurationDb, TConnectorDbContext>> log)
	{
		this.cache = cache;
		this.partnerManagementQueueService = partnerManagementQueueService;
		this.eventAggregator = eventAggregator;
		this.dbContextFactory = dbContextFactory;
		this.environmentService = environmentService;
		this.partnerSpecificSettingRepository = partnerSpecificSettingRepository;
		Log = log;
		// The purpose chain includes the service species and id ("N" format, 32 hex digits without
		// hyphens), so only a protector built with the same chain can unprotect these values.
		if (dataProtectionProvider is not null)
		{
			protector = dataProtectionProvider.CreateProtector("Connector", serviceInformation.Species,
				serviceInformation.Id.ToString("N"), "Password");
		}
	}

	/// <summary>
	/// Adds a configuration to the database
	/// </summary>
	/// <returns>Number of rows affected</returns>
	public async Task<int> AddConfigurationAsync(TConfiguration data, string changedBy, List<PartnerSpecificSetting>? partnerSpecificSettings, IRequestContext requestContext, CancellationToken token, bool suppressEvent = false)
	{
		// An empty id gets a new one from the environment's Guid service before the id is used to
		// build cache keys or to look up rows.
		if (data.Id == Guid.Empty)
			data.Id = environmentService.GuidService.NewGuid();

		// Remove from cache, we are about to change something
		cache.Remove(data.Id.ToString());

		// Removes the entry for every listed partner and for the two built-in partners, because
		// GetConfigurationByIdAsync caches one copy per partner.
		var partners = await partnerManagementQueueService.ListPartners(token);
		foreach (var partner in partners)
		{
			cache.Remove(data.Id.ToString() + partner.Id);
		}
		cache.Remove(data.Id.ToString() + Partner.Model.Partner.InternalPartner.Id);
		cache.Remove(data.Id.ToString() + Partner.Model.Partner.ConnectorServicePartner.Id);

		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);

		// Refuses to add when an active row with this id already exists and returns -1; closed
		// rows with the same id do not block the insert.
		var config = await dbContext.Set<TConfigurationDb>()
			.FirstOrDefaultAsync(arg => arg.TET == null && arg.Id == data.Id, token);
		if (config is not null)
			return -1;

		var dbObject = new TConfigurationDb();

		// Copies the domain values into the new row, using the protector when one exists.
		dbObject.PopulateFromDomainObject(data, protector);

		// The new version becomes valid from now; TET stays unset, which makes this the active
		// row.
		dbObject.TST = environmentService.DateTimeService.UtcNow;
		dbObject.ChangedBy = changedBy;
		// ChangedAt records the name of the requesting partner, not a time.
		dbObject.ChangedAt = requestContext.Partner.Name;

		// The partner settings are written through their own repository, keyed by dbObject.Id,
		// before this context saves the row.
		if (partnerSpecificSettings is not null)
		{
			foreach (var setting in partnerSpecificSettings)
			{
				await partnerSpecificSettingRepository.SetPartnerSpecificSetting(dbObject.Id, setting.ConfigurationElement, setting.Partner.Id,
					setting.Value, token);
			}
		}

		await dbContext.Set<TConfigurationDb>().AddAsync(dbObject, token);

		int retVal = await dbContext.SaveChangesAsync(token);

		// UpdateConfigurationAsync passes true here so that it can publish one updated event
		// instead of an added event.
		if (!suppressEvent)
		{
			eventAggregator.GetEvent<ConfigurationAddedEvent>().Publish(new ConnectorConfigurationSlim
			{
				Id = dbObject.Id,
				Name = dbObject.Name,
				Tags = dbObject.Tags
			}, requestContext, dbObject.Name);
		}

		// Returns the row count from SaveChangesAsync, which is 1 for the single insert.
		return retVal;
	}

	/// <summary>
	/// Updates a configuration
	/// </summary>
	/// <returns>Number of rows affected</returns>
	public async Task<int> UpdateConfigurationAsync(TConfiguration data, string changedBy, List<PartnerSpecificSetting>? partnerSpecificSettings, IRequestContext requestContext, CancellationToken token)
	{
		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);
		// Looks up the active row by id first, then by name. When the match is by name, the new
		// version is still written under data.Id.
		var dbObject = await dbContext.Set<TConfigurationDb>()
			.FirstOrDefaultAsync(arg => arg.TET == null && arg.Id == data.Id, token);
		if (dbObject is null)
		{
			// Fall back to a lookup by name
			dbObject = await dbContext.Set<TConfigurationDb>()
				.FirstOrDefaultAsync(arg => arg.TET == null && arg.Name == data.Name, token);
			if (dbObject is null)
				return -1;
		}
		// Closes the current version. A new version is inserted only if this save reports exactly
		// one changed row.
		dbObject.TET = environmentService.DateTimeService.UtcNow;
		int result = await dbContext.SaveChangesAsync(token);
		if (result == 1)
		{
			// Re-enters AddConfigurationAsync to insert the new version and clear the caches. Its
			// duplicate check passes because the old row was just closed.
			int retVal = await AddConfigurationAsync(data, changedBy, partnerSpecificSettings, requestContext, token, true);
			eventAggregator.GetEvent<ConfigurationUpdatedEvent>().Publish(new ConnectorConfigurationSlim
			{
				Id = data.Id,
				Name = data.Name,
				Tags = data.Tags
			}, requestContext, data.Name);
			return retVal;
		}
		// Returns -1 when no active row matched or the close did not save exactly one row.
		return -1;
	}

	/// <summary>
	/// Saves a configuration changed by the administration and clears its cached entries
	/// </summary>
	/// <returns>Number of rows affected</returns>
	public async Task<int> UpdateConfigurationInternalAsync(TConfiguration data, IRequestContext requestContext, CancellationToken token)
	{
		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);
		// Matches the active row whose id or name equals the passed one, and no new version is
		// created.
		var dbObject = await dbContext.Set<TConfigurationDb>()
			.FirstOrDefaultAsync(arg => arg.TET == null && (arg.Id == data.Id || arg.Name == data.Name), token);
		if (dbObject is null)
			return -1;

		// Remove from cache, we are about to change something
		cache.Remove(data.Id.ToString());

		var partners = await partnerManagementQueueService.ListPartners(token);
		foreach (var partner in partners)
		{
			cache.Remove(data.Id.ToString() + partner.Id);
		}
		cache.Remove(data.Id.ToString() + Partner.Model.Partner.InternalPartner.Id);
		cache.Remove(data.Id.ToString() + Partner.Model.Partner.ConnectorServicePartner.Id);

		// The passed values are copied onto the active row in place; the row keeps its own id.
		var dbId = dbObject.Id;
		// The row id is saved before populating and restored after it, so the existing row keeps
		// its key even when data.Id differs.
		dbObject.PopulateFromDomainObject(data, protector);
		dbObject.Id = dbId;
		int retVal = await dbContext.SaveChangesAsync(token);

		// Publishes with the passed data's id and name, which can differ from the row's kept id.
		eventAggregator.GetEvent<ConfigurationUpdatedEvent>().Publish(new ConnectorConfigurationSlim
		{
			Id = data.Id,
			Name = data.Name,
			Tags = data.Tags
		}, requestContext, data.Name);

		return retVal;
	}

	/// <summary>
	/// Gets or builds the domain object, caching it per id and partner. A null requestContext or
	/// partner gives the key id.ToString() alone.
	/// </summary>
	public async Task<TConfiguration?> GetConfigurationByIdAsync(Guid id, IRequestContext? requestContext, CancellationToken token)
	{
		return await cache.GetOrCreateAsync(id.ToString() + requestContext?.Partner?.Id, async entry =>
		{
			await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);

			// Only the active row is read; a missing row makes configuration null.
			var entity = await dbContext.Set<TConfigurationDb>().FirstOrDefaultAsync(c => c.TET == null && c.Id == id, token);

			TConfiguration? configuration = entity?.ToDomain(protector);

			// Get any partner specific setting we might have
			if (requestContext?.Partner != null && configuration != null)
			{
				// Iterate the domain properties to find what might have the partner settings we might need
				foreach (var myProp in configuration.GetType().GetProperties().Where(p => p.GetCustomAttribute<PartnerSpecificSettingAttribute>() != null))
				{
					// For each property marked PartnerSpecificSetting, reads the partner's stored
					// value by the property's UserConfigurable id; the attribute is dereferenced
					// with the null-forgiving operator.
					string? propValue = await partnerSpecificSettingRepository.GetPartnerSpecificSettingValue(id,
						myProp.GetCustomAttribute<UserConfigurableAttribute>()!.Id, requestContext.Partner.Id, token);
					// Fall back to default set in configuration file
					if (propValue is null && myProp.GetCustomAttribute<DefaultValueAttribute>()?.Value != null)
					{
						// With no partner value, the property's DefaultValue, converted to a
						// string, is used instead.
						propValue = myProp.GetCustomAttribute<DefaultValueAttribute>()!.Value.ToString();
					}

					// Writes the result, which may be null, onto the domain object through
					// reflection.
					myProp.SetValue(configuration, propValue);
				}
			}

			// Setting expiration to now keeps a missing configuration from being cached, so a
			// later add becomes visible at once.
			if (configuration == null)
				entry.AbsoluteExpiration = DateTimeOffset.Now;

            return configuration;
		});
	}

	/// <summary>
	/// Gets all configurations
	/// </summary>
	public async Task<IList<TConfiguration>> GetConfigurationsAsync(IRequestContext requestContext, CancellationToken token)
	{
		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);
		var entities = await dbContext.Set<TConfigurationDb>().Where(c => c.TET == null).ToListAsync(token);

		// If not internal partner, remove hidden configurations
		if (requestContext.Partner.Id != Partner.Model.Partner.InternalPartner.Id)
		{
			// For partners other than the internal one, removes only configurations with an
			// authorization whose UsageAllowed is false; configurations without an authorization
			// entry stay.
			entities.RemoveAll(c => requestContext.Partner.ConfigurationAuthorizations.Any(c2 => c2.ConfigurationId == c.Id && c2.UsageAllowed == false));
		}

		return entities.Select(s => s.ToDomain(protector)).ToList();
	}

	/// <summary>
	/// Gets all configurations
	/// </summary>
	public async Task<IList<TConfiguration>> GetAllConfigurationsAsync(CancellationToken token)
	{
		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);
		// Returns every active configuration with no partner filtering.
		var entities = await dbContext.Set<TConfigurationDb>().Where(c => c.TET == null).ToListAsync(token);

		return entities.Select(s => s.ToDomain(protector)).ToList();
	}

	/// <summary>
	/// Deletes by the configuration's id.
	/// </summary>
	public Task<int> DeleteAsync(TConfiguration configuration, string changedBy, IRequestContext requestContext, CancellationToken token)
	{
		return DeleteByIdAsync(configuration.Id, changedBy, requestContext, token);
	}

	/// <summary>
	/// Deletes a configuration
	/// This externally only marks the current one as deleted
	/// </summary>
	/// <returns>Number of rows affected</returns>
	public async Task<int> DeleteByIdAsync(Guid id, string changedBy, IRequestContext requestContext, CancellationToken token)
	{
		// Remove from cache, we are about to change something
		cache.Remove(id.ToString());
		// Clears the cache before the database lookup, so the entries are removed even when the
		// method then returns -1.
		cache.Remove(id.ToString() + Partner.Model.Partner.InternalPartner.Id);
		cache.Remove(id.ToString() + Partner.Model.Partner.ConnectorServicePartner.Id);

		var partners = await partnerManagementQueueService.ListPartners(token);
		foreach (var partner in partners)
		{
			cache.Remove(id.ToString() + partner.Id);
		}

		await using var dbContext = await dbContextFactory.CreateDbContextAsync(token);
		var config = await dbContext.Set<TConfigurationDb>()
			.FirstOrDefaultAsync(arg => arg.TET == null && arg.Id == id, token);
		if (config is null)
			return -1;

		// Closes the active row first, in its own save.
		config.TET = environmentService.DateTimeService.UtcNow;
		await dbContext.SaveChangesAsync(token);

		// Builds a tombstone copy of the closed row.
		var configAsDomain = config.ToDomain(protector);

		TConfigurationDb newDbConfig = new TConfigurationDb();

		var now = environmentService.DateTimeService.UtcNow;
		// The tombstone starts and ends at the same instant, 1 ms after the current time, so it is
		// never active and the TET == null filters skip it.
		var later = now.Add(TimeSpan.FromMilliseconds(1));

		newDbConfig.TST = later;
		newDbConfig.TET = later;

		newDbConfig.PopulateFromDomainObject(configAsDomain, protector);

		// Records who deleted the configuration and from which partner.
		newDbConfig.ChangedBy = changedBy;
		newDbConfig.ChangedAt = requestContext.Partner.Name;

		await dbContext.Set<TConfigurationDb>().AddAsync(newDbConfig, token);

		// Returns the count from the tombstone insert, normally 1.
		int retVal = await dbContext.SaveChangesAsync(token);

		// Partner settings for this id are removed only after both rows are saved.
		await partnerSpecificSettingRepository.WipePartnerSpecificSettingsForConfig(id, token);

		eventAggregator.GetEvent<ConfigurationDeletedEvent>().Publish(new ConnectorConfigurationSlim
		{
			Id = newDbConfig.Id,
			Name = newDbConfig.Name,
			Tags = newDbConfig.Tags
		}, requestContext, newDbConfig.Name);

		return retVal;
	}

	/// <summary>
	/// Removes cached entries for the active configurations, both the per-partner entries and the
	/// internal partner's entry.
	/// </summary>
	public async Task ClearCache(CancellationToken cancellationToken)
	{
		var partners = await partnerManagementQueueService.ListPartners(cancellationToken);

		await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

		// Get all rows that are currently active in database
		var configList = await dbContext.Set<TConfigurationDb>().Where(c => c.TET == null).Select(c => c.Id).ToListAsync(cancellationToken);

		// Remove all cached items for the specific applications configuration

		foreach(var config in configList)
		{
			// Uses the same key format as GetConfigurationByIdAsync: the id string followed by the
			// partner id.
			foreach (var partner in partners)
			{
				cache.Remove(config.ToString() + partner.Id);
			}

			cache.Remove(config.ToString() + Partner.Model.Partner.InternalPartner.Id);
		}
	}

	/// <summary>
	/// Converts a row to its domain object with this repository's protector.
	/// </summary>
	private TConfiguration? ConvertToDomain(TConfigurationDb s)
	{
		return s.ToDomain(protector);
	}
}
