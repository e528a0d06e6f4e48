/*
 * Rewrites the stored JSON of every ProcessOverview portlet's cardDefinition and lanes properties
 * and saves each one back under the same key. Each card definition gets an empty tooltip and a new
 * Code, and every entry in a lanes array gets its own Code. Codes come from Guid.NewGuid, so each
 * run produces different values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewPluginMigration5_10_1_0To5_10_2_0 : IProcessOverviewPluginMigration, IPluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public ProcessOverviewPluginMigration5_10_1_0To5_10_2_0()
        {
        }

        public ProcessOverviewPluginMigration5_10_1_0To5_10_2_0(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null) throw new ArgumentNullException("portletPropertyService");

            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.2.0";

        public void Execute()
        {
            foreach (var cardDefinitionPropertyForPortlet in
                _portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition"))
            {
                // With no target type, Json.NET returns a JToken, and dynamic member assignment
                // edits it in place. This expects the stored value to be a JSON object.
                dynamic cardDefinition = JsonConvert.DeserializeObject(cardDefinitionPropertyForPortlet.Value);
                // Overwrites any tooltip already present on the card definition.
                cardDefinition.tooltip = "";
                cardDefinition.Code = Guid.NewGuid();
                
                var newValue = JsonConvert.SerializeObject(cardDefinition);
                
                _portletPropertyService.Set(cardDefinitionPropertyForPortlet.Key,newValue);
            }

            foreach (var lane in
                _portletPropertyService.GetByPropertyName("ProcessOverview", "lanes"))
            {
                // The lanes value must be a JSON array. Each element stays a dynamic token so that
                // Code can be added to it.
                var laneDefinition = JsonConvert.DeserializeObject<List<dynamic>>(lane.Value);
                foreach (var tag in laneDefinition)
                {
                    // Each lane gets its own Guid, so two lanes end up with two different Codes,
                    // serialized as strings.
                    tag.Code = Guid.NewGuid();
                }

                var newValue = JsonConvert.SerializeObject(laneDefinition);
                _portletPropertyService.Set(lane.Key,newValue);
            }
        }
    }
}
