/*
 * Gives every element in each stored FlowMenu flowConfigurations property a freshly generated Guid
 * under Code. Each value is deserialized from JSON, edited in place, then serialized back and
 * saved under its original key.
 */
using System;
using ElbeRix.Portal.Interfaces;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.FlowMenu.Migrations
{
    public class FlowMenuMigration5101To5102 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly JavaScriptSerializer serializer;
        public FlowMenuMigration5101To5102(IPortletPropertySqlServerService portletPropertyService, JavaScriptSerializer serializer)
        {
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }
        public Version MigrationVersion => new Version(5, 10, 2, 1);
        public void Execute()
        {
            // for each portlet
            // add a Guid to each menu element
            foreach (var prop in portletPropertyService.GetByPropertyName("FlowMenu", "flowConfigurations"))
            {
                // For a JSON array, JavaScriptSerializer yields an object array whose entries are
                // string-keyed dictionaries, which the indexer assignment below writes into.
                var configurationObject = serializer.Deserialize<dynamic>(prop.Value);
                foreach (dynamic element in configurationObject)
                {
                    // Any existing Code is overwritten, so running the migration again gives every
                    // element a different Guid.
                    element["Code"] = Guid.NewGuid(); // set all the ids to our new Guids for now
                }
                var val = serializer.Serialize(configurationObject);
                portletPropertyService.Set(prop.Key, val);
            }
        }
    }
}
