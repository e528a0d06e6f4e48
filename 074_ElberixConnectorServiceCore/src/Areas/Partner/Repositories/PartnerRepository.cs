/*
 * Stores and loads partner records through an Entity Framework context factory, opening a fresh
 * context for each operation, and keeps the converted partner objects in a memory cache. Every
 * public method first takes one shared single-slot semaphore, so cache fills, evictions and
 * database writes never interleave within one repository instance. Writes drop cached entries
 * before they query or save, and the private add and delete helpers rely on their callers already
 * holding that slot. A data protector whose purpose chain ends in "Password" is handed to every
 * conversion to and from database entities. Add, update and delete return the saved change count,
 * or -1 when the target's presence in the database doesn't fit the operation.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Partner.DBModel;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Shared;
using System.Security.Cryptography;

namespace Elberix.Connector.Service.Core.Areas.Partner.Repositories;

/// <summary>
/// Repository for partner records. Reads go through IMemoryCache under the keys "partner_" + id and
/// "partner_collection". Reads and writes take a single-slot semaphore; writes evict those keys
/// before touching the database.
/// </summary>
internal class PartnerRepository<TDb> : IPartnerRepository, ICanCacheData where TDb : DbContext.ConnectorDbContextBase
{
    private readonly IMemoryCache cache;
    private readonly IDbContextFactory<TDb> contextFactory;
    private readonly ILogger<PartnerRepository<TDb>> log;
    private readonly IDataProtector? protector;
    /// <summary>
    /// The slot is not reentrant. A method that already holds it and calls a public method here
    /// would wait forever, which is why AddAsync and DeleteAsync hand off to private helpers that
    /// take no slot.
    /// </summary>
    private readonly SemaphoreSlim updateSemaphoreSlim = new(1);

    public PartnerRepository(IMemoryCache cache, IDbContextFactory<TDb> contextFactory, ILogger<PartnerRepository<TDb>> log, IDataProtectionProvider dataProtectionProvider, IConnectorServiceInformation serviceInformation)
    {
        this.cache          = cache;
        this.contextFactory = contextFactory;
        this.log = log;
        if (dataProtectionProvider != null)
        {
            // The purpose chain includes this service's Species and its Id in "N" form, so data
            // protected under one service instance can't be unprotected under another. Without a
            // provider, protector stays null and null is passed on to every conversion.
            this.protector = dataProtectionProvider.CreateProtector("Connector", serviceInformation.Species, serviceInformation.Id.ToString("N"), "Password");
        }
    }

    public async Task<IPartner?> GetByIdAsync(Guid id, CancellationToken cancellationToken)
    {
        // A read takes the slot as a write does: a read still running when a write evicts the
        // cache would otherwise store what it read before the write, and keep it there.
        await updateSemaphoreSlim.WaitAsync(cancellationToken);
        
        try
        {
            return await cache.GetOrCreateAsync("partner_" + id.ToString(), async entry =>
            {
                // Each read within ten minutes of the last one extends the entry. For example,
                // reads at minute 0 and minute 8 keep it until minute 18.
                entry.SlidingExpiration = TimeSpan.FromMinutes(10);
                await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);
                var partner                 = await connectorDb.Partners.FindAsync(new object[] { id }, cancellationToken);
                var dto                     = partner != null ? partner.ToDto(protector) : null;
                if (dto == null)
                {
                    // The entry expires at once, so a missing partner is never kept as a cached
                    // null. This is why AddInternalAsync need not evict the per-id key after
                    // inserting.
                    entry.AbsoluteExpiration = DateTimeOffset.Now;
                }
                return dto;
            });
        } finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task<IReadOnlyCollection<IPartner>> ListAsync(CancellationToken cancellationToken)
    {
        await updateSemaphoreSlim.WaitAsync(cancellationToken);

        try
        {
            // No expiration is set on this entry, so it stays until a write or ClearCache removes
            // it, or the cache itself drops it.
            return await cache.GetOrCreateAsync("partner_collection", async entry =>
            {
                await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);
                return (await connectorDb.Partners.ToListAsync(cancellationToken)).Select(c => c.ToDto(protector)).ToList();
            });
        } finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task<int> AddAsync(IPartner obj, CancellationToken cancellationToken)
    {
        await updateSemaphoreSlim.WaitAsync(cancellationToken);
        
        try
        {
            return await AddInternalAsync(obj, cancellationToken);
        }
        finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task<int> DeleteByIdAsync(Guid id, CancellationToken cancellationToken)
    {
        await updateSemaphoreSlim.WaitAsync(cancellationToken);
        
        try
        {
            // Eviction comes first and happens even if the partner is missing or the save throws.
            // The next read then reloads from the database.
            cache.Remove("partner_" + id.ToString());
            cache.Remove("partner_collection");
            await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);

            var endpoint = connectorDb.Partners.FirstOrDefault(endpoint => endpoint.Id == id);
            if (endpoint == null)
            {
                log.LogError("Attempt to delete Partner without representation in database");                
                // -1 sets "nothing to delete" apart from a SaveChangesAsync count, which is never
                // negative.
                return -1;
            }

            connectorDb.Partners.Remove(endpoint);
            return await connectorDb.SaveChangesAsync(cancellationToken);
        }
        finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task<int> DeleteAsync(IPartner partner, CancellationToken cancellationToken)
    {
        await updateSemaphoreSlim.WaitAsync(cancellationToken);

        try
        {
            return await DeleteInternalAsync(partner, cancellationToken);
        }
        finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task<int> UpdateAsync(IPartner partner, CancellationToken cancellationToken)
    {
        await updateSemaphoreSlim.WaitAsync(cancellationToken);

        try
        {
            // String concatenation calls Guid.ToString(), so this key matches the one GetByIdAsync
            // builds.
            cache.Remove("partner_" + partner.Id);
            cache.Remove("partner_collection");
            await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);

            var obj = connectorDb.Partners.FirstOrDefault(endpoint => endpoint.Id == partner.Id);
            if (obj == null)
            {
                log.LogError("Attempt to update Partner without representation in database");                
                return -1;
            }

            // The tracked entity is passed as the third argument, where AddInternalAsync passes
            // null. The returned entity is what Update then marks as modified.
            obj = ModelConvert.FromDto(partner, protector, obj);
            connectorDb.Partners.Update(obj);
            return await connectorDb.SaveChangesAsync(cancellationToken);
        }
        finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    public async Task ClearCache(CancellationToken cancellationToken)
    {
    
        await updateSemaphoreSlim.WaitAsync(cancellationToken);

        try
        {
            await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);
            // Keys are built from the ids now in the database. AsNoTracking is enough because the
            // rows are only read for their ids.
            var partners = await connectorDb.Partners.AsNoTracking().ToListAsync(cancellationToken);

            foreach (var partner in partners)
            {
                cache.Remove("partner_" + partner.Id.ToString());
            }
        
            cache.Remove("partner_collection");
        } finally
        {
            updateSemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// The caller must hold the semaphore. Only the collection key is removed, because a per-id
    /// lookup of this id can't be cached as null (see GetByIdAsync), so no per-id entry needs
    /// eviction.
    /// </summary>
    private async Task<int> AddInternalAsync(IPartner partner, CancellationToken cancellationToken)
    {
        cache.Remove("partner_collection");
        await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);
        var endpoint                = connectorDb.Partners.FirstOrDefault(endpoint => endpoint.Id == partner.Id);
        if (endpoint != null)
        {
            log.LogError("Attempt to add Partner that already is in database");                
            return -1;
        }

        // A null, empty or whitespace private key gets a fresh pair from one RSA instance, so both
        // keys match. Any public key passed in is overwritten, and both are written onto the
        // passed partner before conversion.
        if (string.IsNullOrWhiteSpace(partner.PrivateKey))
        {
            var rsa = RSA.Create();
            partner.PrivateKey = rsa.ToXmlString2(true);
            partner.PublicKey  = rsa.ToXmlString2(false);
        }

        if (partner.HttpPoll?.RegistrationUrl != null)
        {
            // Appends a single slash, so "a/reg" becomes "a/reg/". A URL that already ends in "/"
            // is left as it is.
            if(!partner.HttpPoll.RegistrationUrl.EndsWith("/"))
            {
                partner.HttpPoll.RegistrationUrl += "/";
            }
        }

        // The entry returned by AddAsync is discarded. The insert happens on SaveChangesAsync,
        // whose count is returned.
        _                = await connectorDb.Partners.AddAsync(ModelConvert.FromDto(partner, protector, null), cancellationToken);
        return await connectorDb.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The caller must hold the semaphore. The row is matched by partner.Id only, so the passed
    /// partner's other fields play no part in which row is removed.
    /// </summary>
    private async Task<int> DeleteInternalAsync(IPartner partner, CancellationToken cancellationToken)
    {
        cache.Remove("partner_" + partner.Id.ToString());
        cache.Remove("partner_collection");
        await using var connectorDb = await contextFactory.CreateDbContextAsync(cancellationToken);
        var obj = connectorDb.Partners.FirstOrDefault(endpoint => endpoint.Id == partner.Id);
        if (obj == null)
        {
            log.LogError("Attempt to delete Partner without representation in database");
            return -1;
        }

        connectorDb.Partners.Remove(obj);
        return await connectorDb.SaveChangesAsync(cancellationToken);
    }
}
