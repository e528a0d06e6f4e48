/*
 * Sets fixed layout values on every ProcessOverview cardDefinition, then adds two new portlet
 * properties, cardsShownFullscreen and cardsShown, with string values.
 */
using System;
using Newtonsoft.Json;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{

    public class ProcessOverviewPluginMigration5_10_2_1To5_10_2_2 : IProcessOverviewPluginMigration, IPluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public ProcessOverviewPluginMigration5_10_2_1To5_10_2_2(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null) throw new ArgumentNullException("portletPropertyService");

            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.2.2";

        public void Execute()
        {
            
            foreach (var cardDefinitionPropertyForPortlet in _portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition"))
            {
                dynamic cardDefinition = JsonConvert.DeserializeObject(cardDefinitionPropertyForPortlet.Value);
                // Both values are fixed numbers, so any earlier cardHeightPixels or
                // leftColumnWidthPercent on a card definition is overwritten.
                cardDefinition.cardHeightPixels = 109;
                cardDefinition.leftColumnWidthPercent = 40;
                
                var newValue = JsonConvert.SerializeObject(cardDefinition);
                
                _portletPropertyService.Set(cardDefinitionPropertyForPortlet.Key, newValue);
            }
            
            // These two calls run once per Execute, after the card loop, whatever the number of
            // card definitions found. The counts are passed as the strings "14" and "10".
            _portletPropertyService.CreateNew("ProcessOverview", "cardsShownFullscreen","14");
            _portletPropertyService.CreateNew("ProcessOverview", "cardsShown","10");
        }
    }
}
