/*
 * Reads and writes per-partner setting values and the lists of allowed values for configuration
 * elements, using an EF Core context that each method creates from a factory and disposes before
 * returning. The methods that change partner settings first remove in-memory cache entries whose
 * key is the configuration id's string followed directly by the partner id's string, with no
 * separator. This class only removes cache entries and never adds them. Replacing allowed values
 * deletes the matching rows and inserts the supplied ones in a single SaveChanges call. Partner
 * lists come from the partner management queue service, and settings are then queried from the
 * database for each partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Repositories
{
    /// <summary>
    /// Generic over the concrete context type so the same repository can run against any
    /// ConnectorDbContextBase subclass registered with a context factory.
    /// </summary>
    public class PartnerSpecificSettingRepository<TDb> : IPartnerSpecificSettingRepository where TDb: ConnectorDbContextBase
    {
        /// <summary>
        /// Used here only for eviction, through Remove with keys built from a configuration id and
        /// a partner id.
        /// </summary>
        private readonly IMemoryCache cache;
        private readonly IPartnerManagementQueueService partnerManagementQueueService;
        /// <summary>
        /// Each method creates its own short-lived context, so no tracked entities or pending
        /// changes carry over from one call to the next.
        /// </summary>
        private readonly IDbContextFactory<TDb> dbContextFactory;
        private readonly ILogger<PartnerSpecificSettingRepository<TDb>> log;

        public PartnerSpecificSettingRepository(
            IMemoryCache cache,
            IPartnerManagementQueueService partnerManagementQueueService,
            IDbContextFactory<TDb> dbContextFactory,
            ILogger<PartnerSpecificSettingRepository<TDb>> log
        )
        {
            this.cache = cache;
            this.partnerManagementQueueService = partnerManagementQueueService;
            this.dbContextFactory = dbContextFactory;
            this.log = log;
        }

        /// <summary>
        /// Reads the database directly and not the cache, and returns null when no row matches the
        /// configuration, element and partner triple.
        /// </summary>
        public async Task<string> GetPartnerSpecificSettingValue(Guid connectorConfigurationId, Guid configurationElement, Guid partnerId, CancellationToken cancellationToken)
        {
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            var setting = await context
                .PartnerSpecificSettings
                .FirstOrDefaultAsync(p => p.ConfigurationId == connectorConfigurationId && p.ConfigurationElement == configurationElement && p.PartnerId == partnerId,  cancellationToken);
            
            return setting?.Value;
        }

        /// <summary>
        /// Filters on the element alone, so rows are returned for every connector that has allowed
        /// values for this element.
        /// </summary>
        public async Task<List<AllowedValue>> GetAllowedValues(Guid configurationElement, CancellationToken cancellationToken)
        {
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            
            return await context
                .PartnerSpecificSettingsAllowedValues
                .Where(d => d.ConfigurationElement == configurationElement)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Same query narrowed to one connector, with the configuration id matched against the
        /// ConnectorId column.
        /// </summary>
        public async Task<List<AllowedValue>> GetAllowedValues(Guid connectorConfigurationId, Guid configurationElement, CancellationToken cancellationToken)
        {
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            
            return await context
                .PartnerSpecificSettingsAllowedValues
                .Where(d => d.ConnectorId == connectorConfigurationId && d.ConfigurationElement == configurationElement)
                .ToListAsync(cancellationToken);
        }
        
        /// <summary>
        /// Replace semantics: the return value is the row count reported by SaveChanges, deletes
        /// plus inserts, so 3 existing rows replaced by 2 values returns 5. Because the match
        /// ignores the connector, this deletes the element's rows for all connectors.
        /// </summary>
        public async Task<int> SetAllowedValues(Guid configurationElement, List<AllowedValue> values, CancellationToken cancellationToken)
        {
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            
            var current = await context
                .PartnerSpecificSettingsAllowedValues
                .Where(d => d.ConfigurationElement == configurationElement)
                .ToListAsync(cancellationToken);
            
            // RemoveRange only marks rows as deleted; nothing reaches the database until
            // SaveChanges, so the delete and the insert are committed together.
            context.PartnerSpecificSettingsAllowedValues.RemoveRange(current);
            
            // Changes the caller's objects in place so every inserted row belongs to the element
            // being replaced, whatever element it carried before; ConnectorId is left as supplied.
            values.ForEach(v => v.ConfigurationElement = configurationElement);
            
            context.PartnerSpecificSettingsAllowedValues.AddRange(values);
            
            return await context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Connector-scoped replacement; rows with the same element under other connectors are
        /// kept.
        /// </summary>
        public async Task<int> SetAllowedValues(Guid connectorConfigurationId, Guid configurationElement, List<AllowedValue> values, CancellationToken cancellationToken)
        {
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            
            var current = await context
                .PartnerSpecificSettingsAllowedValues
                .Where(d => d.ConnectorId == connectorConfigurationId && d.ConfigurationElement == configurationElement)
                .ToListAsync(cancellationToken);
            
            context.PartnerSpecificSettingsAllowedValues.RemoveRange(current);
            
            values.ForEach(v => v.ConfigurationElement = configurationElement);
            // Stamps the connector id as well, so the inserted rows fall inside the same filter
            // that selected the rows just removed.
            values.ForEach(v => v.ConnectorId = connectorConfigurationId);
            
            context.PartnerSpecificSettingsAllowedValues.AddRange(values);

            return await context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Upsert keyed on configuration, element and partner, so a second call with the same
        /// triple overwrites the value and does not add a row.
        /// </summary>
        public async Task SetPartnerSpecificSetting(Guid connectorConfigurationId, Guid configurationElement, Guid partnerId, string value, CancellationToken cancellationToken)
        {
            // The key concatenates the two GUID strings, for example configuration "a…1" and
            // partner "b…2" give "a…1b…2"; the entry is removed before the database write.
            cache.Remove($"{connectorConfigurationId}{partnerId}");
            
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            var setting = await context
                .PartnerSpecificSettings
                .FirstOrDefaultAsync(d => d.ConfigurationId == connectorConfigurationId && d.ConfigurationElement == configurationElement && d.PartnerId == partnerId,  cancellationToken);

            // No matching row means an insert; otherwise the tracked entity is updated in place.
            if (setting == null)
            {
                setting = new DBModel.PartnerSpecificSetting
                {
                    ConfigurationId = connectorConfigurationId,
                    ConfigurationElement = configurationElement,
                    PartnerId = partnerId,
                    Value = value,
                };

                await context.AddAsync(setting, cancellationToken);
            }
            else
            {
                // The entity is tracked by this context, so changing Value is enough for
                // SaveChanges to issue an update.
                setting.Value = value;
            }

            await context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Takes the partner id from partnerSpecificSetting.Partner.Id, so Partner must be set or
        /// the cache key cannot be built.
        /// </summary>
        public async Task SetPartnerSpecificSetting(Model.PartnerSpecificSetting partnerSpecificSetting, CancellationToken cancellationToken)
        {
            cache.Remove($"{partnerSpecificSetting.ConnectorConfigurationId}{partnerSpecificSetting.Partner.Id}");
            
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            var setting = await context
                .PartnerSpecificSettings
                .FirstOrDefaultAsync(p => p.ConfigurationId == partnerSpecificSetting.ConnectorConfigurationId && p.ConfigurationElement == partnerSpecificSetting.ConfigurationElement && p.PartnerId == partnerSpecificSetting.Partner.Id,  cancellationToken);

            if (setting == null)
            {
                // New rows are built from the whole domain object through FromDomain.
                setting = DBModel.PartnerSpecificSetting.FromDomain(partnerSpecificSetting);
                
                await context.AddAsync(setting, cancellationToken);
            }
            else
            {
                // On update only Value is copied; other fields of the domain object are not
                // written.
                setting.Value = partnerSpecificSetting.Value;
            }

            await context.SaveChangesAsync(cancellationToken);            
        }

        /// <summary>
        /// Only settings whose partner appears in the queue service's partner list are returned;
        /// rows for any other partner id are left out.
        /// </summary>
        public async Task<List<Model.PartnerSpecificSetting>> ListSettings(CancellationToken cancellationToken)
        {
            var settings = new List<Model.PartnerSpecificSetting>();
            
            // Expects the reply's Response to be a ListPartnersResponse; the as cast yields null
            // for any other type, and the Partners access below then fails.
            var response = await partnerManagementQueueService.EnqueueAndWaitForResponse(new ListPartnersRequest(), cancellationToken);
            
            foreach (var partner in (response.Response as ListPartnersResponse).Partners)
            {
                // A new context is created and disposed on each loop pass, which means one
                // database query per partner.
                await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

                var partnerSettings = await context.PartnerSpecificSettings.Where(p => p.PartnerId == partner.Id).ToListAsync(cancellationToken);

                foreach (var partnerSetting in partnerSettings)
                    settings.Add(partnerSetting.ToDomain(partner));
            }
            
            return settings;
        }
        
        /// <summary>
        /// Returns the number of setting rows deleted for the configuration.
        /// </summary>
        public async Task<int> WipePartnerSpecificSettingsForConfig(Guid connectorConfigurationId, CancellationToken cancellationToken)
        {
            // The internal and connector-service partners are evicted explicitly, in addition to
            // those returned by ListPartners below.
            cache.Remove($"{connectorConfigurationId}{Partner.Model.Partner.InternalPartner.Id}");
            cache.Remove($"{connectorConfigurationId}{Partner.Model.Partner.ConnectorServicePartner.Id}");
            
            // Eviction only reaches partners known to the queue service; cache keys for any other
            // partner id are not removed.
            var partners = await partnerManagementQueueService.ListPartners(cancellationToken);

            foreach (var partner in partners)
                cache.Remove($"{connectorConfigurationId}{partner.Id}");
            
            await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

            // Selects by configuration alone, so rows for every partner are deleted, including
            // partners absent from the list used for eviction.
            var settings = await context
                .PartnerSpecificSettings
                .Where(p => p.ConfigurationId == connectorConfigurationId)
                .ToListAsync(cancellationToken);
            
            context.PartnerSpecificSettings.RemoveRange(settings);

            return await context.SaveChangesAsync(cancellationToken);
        }
    }
}
