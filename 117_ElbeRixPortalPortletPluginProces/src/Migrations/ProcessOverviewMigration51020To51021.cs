/*
 * Gives every ProcessOverview card definition an empty icons array. Each stored JSON value is
 * deserialized, edited, serialized again and written back under the same key.
 */
using System;
using System.Web.Script.Serialization;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewMigration51020To51021 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly JavaScriptSerializer serializer;

        public ProcessOverviewMigration51020To51021(IPortletPropertySqlServerService portletPropertyService, JavaScriptSerializer serializer)
        {
            if (portletPropertyService == null) throw new ArgumentNullException(nameof(portletPropertyService));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));
            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
        }

        public Version MigrationVersion => new Version(5, 10, 2, 1);

        public void Execute()
        {
            // If no property matches, the loop body never runs and nothing is written.
            var properties = portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition");
            foreach (var prop in properties)
            {
                dynamic cardDefinition = serializer.Deserialize<dynamic>(prop.Value);
                // A zero-length string array serializes as [], and it replaces any icons value the
                // definition already had.
                cardDefinition["icons"] = new string[0];
                string rs = serializer.Serialize(cardDefinition);
                portletPropertyService.Set(prop.Key, rs);
            }
        }
    }
}
