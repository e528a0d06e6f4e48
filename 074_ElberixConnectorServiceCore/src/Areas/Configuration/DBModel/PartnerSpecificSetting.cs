using System;
using System.ComponentModel.DataAnnotations;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Configuration.DBModel
{
    public class PartnerSpecificSetting
    {
        
        [Key]
        public Guid ConfigurationId { get; set; }
        [Key]
        public Guid ConfigurationElement { get; set; }

        [Key]
        public Guid PartnerId { get; set; }

        [MaxLength(200)]
        public string Value { get; set; }
        
        [MaxLength(200)]
        public string DisplayName { get; set; }
        
        /// <summary>
        /// The caller supplies the partner because the row stores only PartnerId; DisplayName has
        /// no counterpart in the model and is not carried over.
        /// </summary>
        public Elberix.Connector.Service.Core.Areas.Configuration.Model.PartnerSpecificSetting ToDomain(IPartner partner)
        {
            return new Elberix.Connector.Service.Core.Areas.Configuration.Model.PartnerSpecificSetting()
            {
                ConnectorConfigurationId = ConfigurationId,
                ConfigurationElement = ConfigurationElement,
                Partner = partner,
                Value = Value,
            };
        }

        /// <summary>
        /// setting.Partner must be set because its Id fills PartnerId; DisplayName stays null on
        /// the new row.
        /// </summary>
        public static PartnerSpecificSetting FromDomain(Elberix.Connector.Service.Core.Areas.Configuration.Model.PartnerSpecificSetting setting)
        {
            return
                new PartnerSpecificSetting()
                {
                    ConfigurationId = setting.ConnectorConfigurationId,
                    ConfigurationElement = setting.ConfigurationElement,
                    Value = setting.Value,
                    PartnerId = setting.Partner.Id
                };

        }
    }
}
