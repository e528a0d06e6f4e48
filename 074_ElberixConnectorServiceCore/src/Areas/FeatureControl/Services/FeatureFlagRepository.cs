/*
 * Stores feature flags in the database through a context factory and maps them to and from the
 * FeatureFlag model, caching lookups by name in memory. A row whose TET is null is the current
 * version of a flag. Deleting stamps TET on it, and updating stamps TET and then inserts a new row
 * in the same transaction, so closed rows stay as history. Every public method opens its own
 * short-lived context. Reading a row back resolves each stored partner id and configuration id
 * through the partner and configuration services and drops any that no longer resolve;
 * RemoveConfigurationAsync rewrites affected flags through that same path.
 */
namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
    using DbContext;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Caching.Memory;
    using Model;
    using Partner.Model;
    using Partner.Services;
    using Runtime.Services;
    using Elberix.Connector.Runtime.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Configuration.Services;

    /// <summary>
    /// TDb can be any context derived from ConnectorDbContextBase; only its FeatureFlags set and
    /// Database facade are used here.
    /// </summary>
    internal class FeatureFlagRepository<TDb> : IFeatureFlagRepository
        where TDb : ConnectorDbContextBase
    {
        private readonly IMemoryCache cache;
        private readonly IDbContextFactory<TDb> dbContextFactory;
        private readonly IPartnerManagementQueueService partnerManagementQueueService;
        private readonly IBasicConfigurationSupportService basicConfigurationSupportService;
        private readonly IEnvironmentService environmentService;

        public FeatureFlagRepository(
            IMemoryCache cache,
            IDbContextFactory<TDb> dbContextFactory,
            IPartnerManagementQueueService partnerManagementQueueService,
            IBasicConfigurationSupportService basicConfigurationSupportService,
            IEnvironmentService environmentService)
        {
            this.cache = cache;
            this.dbContextFactory = dbContextFactory;
            this.partnerManagementQueueService = partnerManagementQueueService;
            this.basicConfigurationSupportService = basicConfigurationSupportService;
            this.environmentService = environmentService;
        }

        public async Task<FeatureFlag> GetByNameAsync(string name, CancellationToken cancellationToken)
        {
            // The key is the flag name with a featureflag_ prefix, the same key DeleteAsync and
            // UpdateAsync evict.
            return await this.cache.GetOrCreateAsync($"featureflag_{name}",
                async entry =>
                {
                    // A cached flag stays as long as it is read at least once every three days.
                    entry.SlidingExpiration = TimeSpan.FromDays(3);
                    await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);

                    FeatureFlag result = null;

                    // Only the current row counts; closed versions with the same name are ignored.
                    var dbFeatureFlag = await db.FeatureFlags
                        .Include(f => f.PartnerSettings)
                        .FirstOrDefaultAsync(f => f.TET == null && f.Name == name, cancellationToken);

                    if (dbFeatureFlag == null)
                    {
                        // A missing flag expires at once, so null is not served from cache and a
                        // flag added later is found on the next call. That is why AddAsync does
                        // not touch the cache.
                        entry.AbsoluteExpiration = DateTimeOffset.Now;
                        return null;
                    }

                    result = await this.ToDto(dbFeatureFlag, cancellationToken);

                    return result;
                });
        }

        public async Task<IReadOnlyCollection<FeatureFlag>> ListAsync(CancellationToken cancellationToken)
        {
            await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);

            // Not cached: each call reads all current rows and resolves their partners and
            // configurations one at a time through ToDto.
            var dbFeatureFlags = await db.FeatureFlags
                .Include(f => f.PartnerSettings)
                .Where(ff => ff.TET == null)
                .ToListAsync(cancellationToken);

            var result = new List<FeatureFlag>();

            foreach (var featureFlag in dbFeatureFlags)
            {
                result.Add(await this.ToDto(featureFlag, cancellationToken));
            }

            return result;
        }

        public async Task<int> AddAsync(FeatureFlag obj, CancellationToken cancellationToken)
        {
            await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);
            return await this.AddToContextAsync(db, obj, cancellationToken);
        }

        /// <summary>
        /// Shared by AddAsync and UpdateAsync so the insert can run on UpdateAsync's context inside
        /// its transaction. The new row gets a fresh Id from FromDto and TST from the clock, and
        /// TET stays null, which makes it current. Returns the saved-row count.
        /// </summary>
        private async Task<int> AddToContextAsync(TDb db, FeatureFlag obj, CancellationToken cancellationToken)
        {
            var featureFlag = this.FromDto(obj);
            featureFlag.TST = this.environmentService.DateTimeService.UtcNow;
            await db.FeatureFlags.AddAsync(featureFlag, cancellationToken);
            return await db.SaveChangesAsync(cancellationToken);
        }

        public async Task<int> DeleteAsync(FeatureFlag obj, CancellationToken cancellationToken)
        {
            // Evicted before the lookup, so the entry is cleared even when no current row exists
            // and -1 is returned.
            this.cache.Remove($"featureflag_{obj.Name}");

            await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);

            var featureFlag = db.FeatureFlags.FirstOrDefault(featureFlag => featureFlag.TET == null
                                                             && featureFlag.Name == obj.Name);

            if (featureFlag == null)
            {
                return -1;
            }

            // The row is closed by stamping TET rather than removed, which drops it from every TET
            // == null query.
            featureFlag.TET = this.environmentService.DateTimeService.UtcNow;

            return await db.SaveChangesAsync(cancellationToken);
        }

        public async Task<int> UpdateAsync(FeatureFlag obj, CancellationToken cancellationToken)
        {
            this.cache.Remove($"featureflag_{obj.Name}");

            await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);

            // The row is matched by obj.Name, not obj.Id. obj.Id is not used, because FromDto
            // assigns a new one.
            var featureFlag = db.FeatureFlags.FirstOrDefault(featureFlag => featureFlag.TET == null
                && featureFlag.Name == obj.Name);

            if (featureFlag == null)
            {
                return -1;
            }

            featureFlag.TET = this.environmentService.DateTimeService.UtcNow;

            // TET was set before the transaction began, but nothing is written until
            // SaveChangesAsync, so both the close and the insert run inside it.
            await using var transaction = await db.Database.BeginTransactionAsync(cancellationToken);

            var saveChanges = await db.SaveChangesAsync(cancellationToken);

            // Anything other than exactly one closed row returns -1 without a commit, and
            // disposing the uncommitted transaction rolls it back.
            if (saveChanges != 1)
            {
                return -1;
            }

            // The new row is written in the same transaction with a fresh Id and TST. The closed row
            // stays as history. The caller gets the insert's saved-row count, not the close count.
            var added = await this.AddToContextAsync(db, obj, cancellationToken);

            await transaction.CommitAsync(cancellationToken);

            return added;
        }

        public async Task RemoveConfigurationAsync(Guid configurationId, CancellationToken cancellationToken)
        {
            await using var db = await this.dbContextFactory.CreateDbContextAsync(cancellationToken);

            var featureFlags = await db.FeatureFlags
                .Include(ff => ff.PartnerSettings)
                .Where(ff => ff.TET == null)
                .ToListAsync(cancellationToken);

            foreach (var featureFlag in featureFlags.ToList())
            {
                var removeConfig = false;

                // Only settings whose ParentId equals this flag's Id are examined.
                var partnerSettings = featureFlag.PartnerSettings
                    .Where(ps => ps.ParentId == featureFlag.Id)
                    .ToList();

                foreach (var setting in partnerSettings)
                {
                    // EnabledConfigurations holds ids joined by commas, as FromDto writes them, so
                    // "A1...,C3..." splits into two strings. Guid.ToString gives lowercase text,
                    // and the case-insensitive comparer still matches an upper-case stored id.
                    var configIds = setting.EnabledConfigurations.Split(',').ToList();

                    if (configIds.Contains(configurationId.ToString(), StringComparer.InvariantCultureIgnoreCase))
                    {
                        removeConfig = true;
                    }
                }

                if (!removeConfig)
                {
                    continue;
                }

                // The flag is rebuilt through ToDto and written back with UpdateAsync, which
                // closes the current row and inserts a new one on its own context.
                var flag = await this.ToDto(featureFlag, cancellationToken);

                await this.UpdateAsync(flag, cancellationToken);
            }
        }

        /// <summary>
        /// EnabledPartners must be non-null. Each partner becomes one settings row whose
        /// EnabledConfigurations is its configuration ids joined by commas. For example, two
        /// configurations give "id1,id2" and none gives an empty string.
        /// </summary>
        private DBModel.FeatureFlag FromDto(FeatureFlag featureFlag)
        {
            return new DBModel.FeatureFlag
            {
                Name = featureFlag.Name,
                Description = featureFlag.Description,
                Scope = featureFlag.Scope,
                RequiresServiceRestart = featureFlag.RequiresServiceRestart,
                PartnerSettings = featureFlag.EnabledPartners
                    .Select(ep =>
                        new DBModel.FeatureFlagPartnerSettings
                        {
                            PartnerId = ep.Partner.Id, EnabledConfigurations = string.Join(",", ep.EnabledConfigurations.Select(s => s.Id.ToString()))
                        }).ToList(),
                Id = this.environmentService.GuidService.NewGuid()
            };
        }

        private async Task<FeatureFlag> ToDto(DBModel.FeatureFlag dbFeatureFlag, CancellationToken cancellationToken)
        {
            var featureFlag =
                new FeatureFlag
                {
                    Id = dbFeatureFlag.Id,
                    Name = dbFeatureFlag.Name,
                    Description = dbFeatureFlag.Description,
                    Scope = dbFeatureFlag.Scope,
                    RequiresServiceRestart = dbFeatureFlag.RequiresServiceRestart
                };

            // With no loaded settings, EnabledPartners keeps the model's default. Every query in
            // this class that feeds ToDto includes PartnerSettings.
            if (dbFeatureFlag.PartnerSettings is null)
            {
                return featureFlag;
            }

            featureFlag.EnabledPartners = new List<EnabledPartner>();

            foreach (var featureFlagPartnerSettings in dbFeatureFlag.PartnerSettings)
            {
                IPartner partner = await this.partnerManagementQueueService.GetPartnerById(
                    featureFlagPartnerSettings.PartnerId,
                    cancellationToken);

                // The internal partner replaces whatever the queue service returned for its id, so
                // it is kept even when that lookup yields null.
                if (featureFlagPartnerSettings.PartnerId == Partner.InternalPartner.Id)
                {
                    partner = Partner.InternalPartner;
                }

                // Partners that cannot be resolved are skipped. They vanish from the model and
                // from any row UpdateAsync writes next.
                if (partner == null)
                {
                    continue;
                }

                var featureFlagPartner = new EnabledPartner { Partner = partner };

                // An empty or whitespace string means no configurations. Otherwise every
                // comma-separated piece must be a GUID, because Guid.Parse throws FormatException
                // on anything else, such as the empty piece a trailing comma leaves.
                if (!string.IsNullOrWhiteSpace(featureFlagPartnerSettings.EnabledConfigurations))
                {
                    var ids = featureFlagPartnerSettings.EnabledConfigurations
                        .Split(',')
                        .Select(s => Guid.Parse(s));

                    foreach (var id in ids)
                    {
                        var connector = await this.basicConfigurationSupportService.GetById(id, cancellationToken);

                        // Configurations that no longer resolve are dropped. A configuration id
                        // therefore leaves the row RemoveConfigurationAsync rewrites only if
                        // GetById returns null for it here; otherwise the id is carried over
                        // again.
                        if (connector is null)
                        {
                            continue;
                        }

                        featureFlagPartner.EnabledConfigurations.Add(connector);
                    }
                }

                featureFlag.EnabledPartners.Add(featureFlagPartner);
            }

            return featureFlag;
        }
    }
}
