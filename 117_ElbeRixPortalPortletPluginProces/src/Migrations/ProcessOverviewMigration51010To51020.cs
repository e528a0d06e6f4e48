/*
 * Rewrites stored ProcessOverview JSON properties in place. Each value is deserialized, edited,
 * serialized again and saved under its original key. Every card definition gets an empty tooltip
 * and a new Code. Every element of each lanes array gets its own new Code. Both passes share the
 * injected serializer and property service.
 */
using System;
using System.Web.Script.Serialization;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewMigration51010To51020 : IMigration

    {
        private readonly JavaScriptSerializer serializer;
        private readonly IPortletPropertySqlServerService portletPropertyService;

        public ProcessOverviewMigration51010To51020(IPortletPropertySqlServerService portletPropertyService, JavaScriptSerializer serializer)
        {
            if (portletPropertyService == null) throw new ArgumentNullException(nameof(portletPropertyService));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));
            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
        }

        public Version MigrationVersion => new Version(5, 10, 2, 1);

        public void Execute()
        {
            var properties = portletPropertyService.GetByPropertyName("ProcessOverview", "cardDefinition");
            foreach (var prop in properties)
            {
                // JavaScriptSerializer turns a JSON object into a Dictionary<string, object>, so
                // the indexer assignments below add missing keys or overwrite existing ones.
                dynamic cardDefinition = serializer.Deserialize<dynamic>(prop.Value);
                cardDefinition["tooltip"] = "";
                // A new Guid is drawn for each property, so no two card definitions share a Code.
                // Any earlier Code is replaced, and the Guid is written out in its string form.
                cardDefinition["Code"] = Guid.NewGuid();
                string rs = serializer.Serialize(cardDefinition);
                portletPropertyService.Set(prop.Key, rs);
            }
            var properties2 = portletPropertyService.GetByPropertyName("ProcessOverview", "lanes");
            foreach (var prop in properties2)
            {
                // The lanes value must be a JSON array. Each element becomes a dictionary, which
                // is why lane["Code"] can be assigned.
                dynamic lanes = serializer.Deserialize<System.Collections.Generic.List<dynamic>>(prop.Value);
                foreach(var lane in lanes)
                    lane["Code"] = Guid.NewGuid();
                
                var rs = serializer.Serialize(lanes);
                portletPropertyService.Set(prop.Key, rs);
            }
        }
    }
}
