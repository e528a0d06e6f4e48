/*
 * Domain form of one partner's value for one configuration element, holding the partner object
 * itself.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Model
{
    public class PartnerSpecificSetting
    {
        public Guid ConnectorConfigurationId { get; set; }
        
        public Guid ConfigurationElement { get; set; }
        
        public IPartner Partner { get; set; }
        
        public string Value { get; set; }
    }
}
