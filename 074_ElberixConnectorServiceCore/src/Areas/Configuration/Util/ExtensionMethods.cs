/*
 * Uses reflection to turn a connector configuration into per-partner setting records. Both methods
 * pick the public properties of the static type T that carry PartnerSpecificSettingAttribute. One
 * captures their current values for the request's partner; the other builds blank entries for
 * every given partner, seeded with each property's default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Util
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns one setting per partner-specific property, for the partner in the request
        /// context; the list is empty when T marks no such property.
        /// </summary>
        public static List<PartnerSpecificSetting> ReadPartnerSpecificSettingsFromConfiguration<T>(this T configuration, IRequestContext requestContext) where T : ConnectorConfigurationBase
        {
            var result = new List<PartnerSpecificSetting>();

            // typeof(T) is the compile-time type, so properties declared only on a subclass are
            // missed when the method is called through a base-typed variable.
            var partnerSpecificConfiguration = typeof(T).GetProperties().Where(p => p.GetCustomAttribute<PartnerSpecificSettingAttribute>() != null).ToList();

            if (partnerSpecificConfiguration.Any())
            {
                foreach (var p in partnerSpecificConfiguration)
                {
                    var userConfigurableAttribute = p.GetCustomAttribute<UserConfigurableAttribute>();

                    var attributed = userConfigurableAttribute?.Id;

                    // Each partner-specific property needs a UserConfigurableAttribute with an Id,
                    // because that Id is the setting key; otherwise the whole read throws, with
                    // the correlation id in the message.
                    if (!attributed.HasValue)
                    {
                        throw new Exception("Partner specific configuration element lacks UserConfigurableAttribute, correlationId: ['" + requestContext.CorrelationId + "']");
                    }

                    // A null property value is stored as an empty string and any other value
                    // through ToString, e.g. an int 5 becomes "5".
                    result.Add(new PartnerSpecificSetting
                    {
                        ConfigurationElement = (Guid)attributed,
                        Partner = requestContext.Partner,
                        Value = p.GetValue(configuration)?.ToString() ?? string.Empty
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// For each partner-specific property, builds one PartnerDependentProperty holding an entry
        /// per partner, each set to the DefaultValueAttribute value as text, or an empty string
        /// when there is none.
        /// </summary>
        public static List<PartnerDependentProperty> GetEmptyPartnerSpecificPropertiesForConfiguration<T>(this T configuration, IReadOnlyCollection<IPartner> partners) where T : ConnectorConfigurationBase
        {
            var result = new List<PartnerDependentProperty>();

            var partnerSpecificProperties = typeof(T).GetProperties().Where(p => p.GetCustomAttribute<PartnerSpecificSettingAttribute>() != null);

            foreach (var partnerSpecificProperty in partnerSpecificProperties)
            {
                // The display name falls back from DisplayNameAttribute to
                // UserConfigurableAttribute.DisplayName and then to the property name; reading Id
                // expects UserConfigurableAttribute to be present.
                result.Add(new PartnerDependentProperty()
                {
                    DisplayName = partnerSpecificProperty.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ??
                         partnerSpecificProperty.GetCustomAttribute<UserConfigurableAttribute>()?.DisplayName ??
                                  partnerSpecificProperty.Name,
                    ConfigurationElement = partnerSpecificProperty.GetCustomAttribute<UserConfigurableAttribute>().Id,
                    PartnerValues = partners.Select(p => new PartnerSpecificSetting()
                    {
                        Partner = p,
                        Value = partnerSpecificProperty.GetCustomAttribute<DefaultValueAttribute>()?.Value?.ToString() ?? string.Empty
                    }).ToList()
                });
            }

            return result;
        }
    }
}
