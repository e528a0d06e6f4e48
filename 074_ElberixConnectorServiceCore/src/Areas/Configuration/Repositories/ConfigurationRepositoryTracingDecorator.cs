/*
 * Forwards each call to a wrapped configuration repository and returns its result unchanged,
 * logging any exception at error level before rethrowing it. Every data method follows one
 * pattern: await the wrapped call inside a try, log with a fixed message naming the operation,
 * then rethrow. The class keeps no state beyond the wrapped repository and logger, so return
 * values and nulls pass through exactly as the wrapped repository produces them.
 */
using Microsoft.Extensions.Logging;

using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Runtime;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

/// <summary>
/// Implementing ICanCacheData lets a cache clear requested on this wrapper reach the wrapped
/// repository.
/// </summary>
public class ConfigurationRepositoryTracingDecorator<T> : IConfigurationRepository<T>, ICanCacheData where T : CoreConnectorConfigurationBase
{
    private readonly IConfigurationRepository<T> actualRepository;
    private readonly ILogger<ConfigurationRepositoryTracingDecorator<T>> logger;

    /// <summary>
    /// Both dependencies are stored without a null check; with a null repository, each data method
    /// throws a NullReferenceException inside its try, which is logged and rethrown.
    /// </summary>
    public ConfigurationRepositoryTracingDecorator(IConfigurationRepository<T> actualRepository,
        ILogger<ConfigurationRepositoryTracingDecorator<T>> logger)
    {
        this.actualRepository = actualRepository;
        this.logger = logger;
    }

    public async Task<int> AddConfigurationAsync(T data, string changedBy, List<PartnerSpecificSetting> partnerSpecificSettings, IRequestContext requestContext,
        CancellationToken token, bool suppressEvent = false)
    {
        try
        {
            // The wrapped repository's task is awaited here, so its failures reach the catch
            // below.
            return await actualRepository.AddConfigurationAsync(data, changedBy, partnerSpecificSettings, requestContext, token, suppressEvent);
        }
        catch (Exception e)
        {
            // The catch takes every exception type, so a cancellation through the token is also
            // logged as an error before it propagates.
            logger.LogError(e, "AddConfiguration failed");
            // A bare throw keeps the original stack trace, so the caller sees the wrapped
            // repository's exception, not one raised here.
            throw;
        }
    }

    public async Task<int> UpdateConfigurationAsync(T data, string changedBy, List<PartnerSpecificSetting> partnerSpecificSettings, IRequestContext requestContext,
        CancellationToken token)
    {
        try
        {
            return await actualRepository.UpdateConfigurationAsync(data, changedBy, partnerSpecificSettings, requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "UpdateConfigurationAsync failed");
            throw;
        }
    }

    /// <summary>
    /// Unlike UpdateConfigurationAsync, this passes no changedBy or partner-specific settings, only
    /// the data, request context and token.
    /// </summary>
    public async Task<int> UpdateConfigurationInternalAsync(T data, IRequestContext requestContext, CancellationToken token)
    {
        try
        {
            return await actualRepository.UpdateConfigurationInternalAsync(data, requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "UpdateConfigurationAsync failed");
            throw;
        }
    }
        
    public async Task<T> GetConfigurationByIdAsync(Guid id, IRequestContext requestContext, CancellationToken token)
    {
        try
        {
            return await actualRepository.GetConfigurationByIdAsync(id, requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "GetConfigurationByIdAsync failed");
            throw;
        }
    }
        
    public async Task<IList<T>> GetConfigurationsAsync(IRequestContext requestContext, CancellationToken token)
    {
        try
        {
            return await actualRepository.GetConfigurationsAsync(requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "GetConfigurationsAsync failed");
            throw;
        }
    }
    
    /// <summary>
    /// Takes no request context, so only the token is forwarded; the wrapped repository's result,
    /// whether empty or not, is returned as is.
    /// </summary>
    public async Task<IList<T>> GetAllConfigurationsAsync(CancellationToken token)
    {
        try
        {
            return await actualRepository.GetAllConfigurationsAsync(token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "GetAllConfigurationsAsync failed");
            throw;
        }
    }
        
    public async Task<int> DeleteAsync(T configuration, string changedBy, IRequestContext requestContext, CancellationToken token)
    {
        try
        {
            return await actualRepository.DeleteAsync(configuration, changedBy, requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "DeleteAsync failed");
            throw;
        }
    }
        
    public async Task<int> DeleteByIdAsync(Guid id, string changedBy, IRequestContext requestContext, CancellationToken token)
    {
        try
        {
            return await actualRepository.DeleteByIdAsync(id, changedBy, requestContext, token);
        }
        catch (Exception e)
        {
            logger.LogError(e, "DeleteByIdAsync failed");
            throw;
        }
    }

    public async Task ClearCache(CancellationToken cancellationToken)
    {
        // No try/catch surrounds this call, so a failure while clearing the cache propagates
        // without an error log from this wrapper.
        await actualRepository.ClearCache(cancellationToken);
    }
}
