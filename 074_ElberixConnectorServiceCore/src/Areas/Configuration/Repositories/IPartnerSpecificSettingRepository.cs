/*
 * The alias picks the Model type named PartnerSpecificSetting, since both the DBModel and Model
 * namespaces are imported below.
 */
using PartnerSpecificSetting = Elberix.Connector.Service.Core.Areas.Configuration.Model.PartnerSpecificSetting;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Repositories
{
    /// <summary>
    /// Stores per-partner string values for configuration elements and lists of allowed values,
    /// keyed by Guids for connector configuration, configuration element and partner.
    /// </summary>
    public interface IPartnerSpecificSettingRepository
    {
        Task<string> GetPartnerSpecificSettingValue(Guid connectorConfigurationId, Guid configurationElement, Guid partnerId, CancellationToken cancellationToken);
        /// <summary>
        /// Allowed values come in two overloads: keyed by element alone, or by connector
        /// configuration and element together.
        /// </summary>
        Task<List<AllowedValue>> GetAllowedValues(Guid configurationElement, CancellationToken cancellationToken);
        Task<List<AllowedValue>> GetAllowedValues(Guid connectorConfigurationId,Guid configurationElement, CancellationToken cancellationToken);
        Task<int> SetAllowedValues(Guid configurationElement, List<AllowedValue> values, CancellationToken cancellationToken);
        Task<int> SetAllowedValues(Guid connectorConfigurationId, Guid configurationElement, List<AllowedValue> values, CancellationToken cancellationToken);
        Task SetPartnerSpecificSetting(Guid connectorConfigurationId, Guid configurationElement, Guid partnerId, string value, CancellationToken cancellationToken);
        /// <summary>
        /// Overload taking a whole setting object instead of its separate keys and value.
        /// </summary>
        Task SetPartnerSpecificSetting(PartnerSpecificSetting partnerSpecificSetting, CancellationToken cancellationToken);
        Task<List<PartnerSpecificSetting>> ListSettings(CancellationToken cancellationToken);
        /// <summary>
        /// Removes partner-specific settings belonging to one connector configuration.
        /// </summary>
        Task<int> WipePartnerSpecificSettingsForConfig(Guid connectorConfigurationId, CancellationToken cancellationToken);
    }
}
