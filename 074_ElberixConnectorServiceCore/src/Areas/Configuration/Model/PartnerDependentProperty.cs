/*
 * Groups all partner-specific values of one configuration element under that element's display
 * name.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Model
{
    public class PartnerDependentProperty
    {
        public Guid ConfigurationElement { get; set; }

        public string DisplayName { get; set; }

        public List<PartnerSpecificSetting> PartnerValues { get; set; } = new List<PartnerSpecificSetting>();
    }
}
