/*
 * Gives every stored mapper and flow configuration of Table portlets a fresh Code identifier. Each
 * property value is deserialized from JSON into a list of objects, and each item gets a new GUID.
 * The list is then serialized back and saved under the same key. The mapper and flow configuration
 * passes run one after the other and do not depend on each other. Running the migration again
 * replaces all codes with new GUIDs.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TableMigration51010To51020 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly System.Web.Script.Serialization.JavaScriptSerializer serializer;

        public TableMigration51010To51020(IPortletPropertySqlServerService portletPropertyService,
            System.Web.Script.Serialization.JavaScriptSerializer serializer
        )
        {
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public Version MigrationVersion => new Version(5, 10, 2, 1);

        public void Execute()
        {
            foreach (var mappers in portletPropertyService.GetByPropertyName("Table", "mappers"))
            {
                // JavaScriptSerializer turns each JSON object into a string-keyed dictionary, so
                // the indexer assignment below adds "Code" or overwrites an existing one.
                var mapperList = serializer.Deserialize<List<dynamic>>(mappers.Value);

                foreach (var mapper in mapperList)
                {
                    // A separate GUID is generated per item, so items within and across properties
                    // receive distinct codes.
                    mapper["Code"] = Guid.NewGuid();
                }

                var mapperString = serializer.Serialize(mapperList);

                // Set writes under the key the value was read from, replacing the old JSON with
                // the updated list.
                portletPropertyService.Set(mappers.Key, mapperString);
            }

            foreach (var flowConfigurations in portletPropertyService.GetByPropertyName("Table", "flowConfigurations"))
            {
                var flowconfigurationList = serializer.Deserialize<List<dynamic>>(flowConfigurations.Value);

                foreach (var flowconfiguration in flowconfigurationList)
                {
                    flowconfiguration["Code"] = Guid.NewGuid();
                }

                var flowconfigurationString = serializer.Serialize(flowconfigurationList);

                portletPropertyService.Set(flowConfigurations.Key, flowconfigurationString);
            }
        }
    }
}
