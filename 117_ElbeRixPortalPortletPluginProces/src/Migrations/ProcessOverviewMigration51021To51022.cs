/*
 * Sets fixed layout values on every ProcessOverview card definition and then creates two
 * card-count properties. Each definition is deserialized to a dictionary and given a height of 109
 * pixels and a left column width of 40 percent. It is then written back under its key.
 */
using System;
using System.Web.Script.Serialization;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewMigration51021To51022 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly JavaScriptSerializer serializer;

        public ProcessOverviewMigration51021To51022(IPortletPropertySqlServerService portletPropertyService, JavaScriptSerializer serializer)
        {
            if (portletPropertyService == null) throw new ArgumentNullException(nameof(portletPropertyService));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));
            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
        }

        public Version MigrationVersion => new Version(5, 10, 2, 2);

        public void Execute()
        {
            var properties = portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition");
            foreach (var prop in properties)
            {
                dynamic cardDefinition = serializer.Deserialize<dynamic>(prop.Value);
                // Both values overwrite whatever sizing a card definition already held, so
                // per-portlet customisations of these two keys are lost.
                cardDefinition["cardHeightPixels"] = 109;
                cardDefinition["leftColumnWidthPercent"] = 40;

                string rs = serializer.Serialize(cardDefinition);
                portletPropertyService.Set(prop.Key, rs);
            }

            // These two calls run once, outside the loop. They create plugin-level settings rather
            // than per-card ones, with the counts stored as the strings "14" and "10".
            portletPropertyService.CreateNew("ProcessOverview", "cardsShownFullscreen", "14");
            portletPropertyService.CreateNew("ProcessOverview", "cardsShown", "10");
        }
    }
}
