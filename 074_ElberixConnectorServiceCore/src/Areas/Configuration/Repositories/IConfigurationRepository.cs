/*
 * Generic storage contract for connector configurations of a type T derived from
 * CoreConnectorConfigurationBase, also extending ICanCacheData.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Management;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Repositories
{
    public interface IConfigurationRepository<T> : ICanCacheData where T : CoreConnectorConfigurationBase
    {
        /// <summary>
        /// Only this add method has suppressEvent, defaulting to false; the partner-specific
        /// settings are passed together with the configuration.
        /// </summary>
        Task<int> AddConfigurationAsync(T data, string changedBy, List<PartnerSpecificSetting> partnerSpecificSettings,
            IRequestContext requestContext, CancellationToken token, bool suppressEvent = false);

        Task<int> UpdateConfigurationAsync(T data, string changedBy, List<PartnerSpecificSetting> partnerSpecificSettings, IRequestContext requestContext,
            CancellationToken token);

        /// <summary>
        /// Unlike UpdateConfigurationAsync, this overload takes no changedBy and no
        /// partner-specific settings.
        /// </summary>
        Task<int> UpdateConfigurationInternalAsync(T data, IRequestContext requestContext, CancellationToken token);

        Task<T> GetConfigurationByIdAsync(Guid id, IRequestContext requestContext, CancellationToken token);
        /// <summary>
        /// Takes a request context, while GetAllConfigurationsAsync below takes none.
        /// </summary>
        Task<IList<T>> GetConfigurationsAsync(IRequestContext requestContext, CancellationToken token);
        Task<IList<T>> GetAllConfigurationsAsync(CancellationToken token);

        Task<int> DeleteAsync(T configuration, string changedBy, IRequestContext requestContext,
            CancellationToken token);

        /// <summary>
        /// Same parameters as DeleteAsync, but identifies the configuration by its Guid instead of
        /// an instance.
        /// </summary>
        Task<int> DeleteByIdAsync(Guid id, string changedBy, IRequestContext requestContext,
            CancellationToken token);
    }
}
