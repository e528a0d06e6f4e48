/*
 * Pairs a partner with the configurations where a feature is on; the feature flag service matches
 * partners by Id, then configuration ids.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Model
{
    public class EnabledPartner
    {
        public IPartner Partner
        {
            get; set;
        }

        /// <summary>
        /// Starts empty, so a partner with no listed configurations matches no configuration id.
        /// </summary>
        public List<ConnectorConfigurationSlim> EnabledConfigurations { get; set; } = new List<ConnectorConfigurationSlim>();
    }
}
