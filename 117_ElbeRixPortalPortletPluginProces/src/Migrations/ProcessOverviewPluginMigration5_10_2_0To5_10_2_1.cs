/*
 * Gives every ProcessOverview portlet's cardDefinition an icons property holding an empty JSON
 * array, then writes the result back under the same key.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{

    public class ProcessOverviewPluginMigration5_10_2_0To5_10_2_1 : IProcessOverviewPluginMigration, IPluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public ProcessOverviewPluginMigration5_10_2_0To5_10_2_1(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null) throw new ArgumentNullException("portletPropertyService");

            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.2.1";

        public void Execute()
        {
            foreach (var cardDefinitionPropertyForPortlet in _portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition"))
            {
                dynamic cardDefinition = JsonConvert.DeserializeObject(cardDefinitionPropertyForPortlet.Value);
                // Replaces any existing icons value, so icons stored earlier are dropped. A JArray
                // is assigned so that the property serializes as the JSON array [].
                cardDefinition.icons = new JArray();
                
                var newValue = JsonConvert.SerializeObject(cardDefinition);
                
                // The value is written back under the original key, so one property is updated for
                // each portlet found.
                _portletPropertyService.Set(cardDefinitionPropertyForPortlet.Key, newValue);
            }
        }
    }
}
