/*
 * Adds condition fields with default values to every stored flow configuration of Table portlets.
 * Each property value is deserialized into a list of objects, and every item is given the same
 * four settings. The list is serialized back and saved under its original key. Any values these
 * fields already held are overwritten.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TableMigration51020To51021 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly System.Web.Script.Serialization.JavaScriptSerializer serializer;

        public TableMigration51020To51021(IPortletPropertySqlServerService portletPropertyService,
            System.Web.Script.Serialization.JavaScriptSerializer serializer
        )
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException(nameof(portletPropertyService));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
        }

        public Version MigrationVersion => new Version(5, 10, 2, 1);

        public void Execute()
        {
            foreach (var flowConfigurations in portletPropertyService.GetByPropertyName("Table", "flowConfigurations"))
            {
                var flowconfigurationList = serializer.Deserialize<List<dynamic>>(flowConfigurations.Value);

                foreach (var flowconfiguration in flowconfigurationList)
                {
                    // Example: {"Code":"a"} becomes
                    // {"Code":"a","AlwaysEnabled":false,"LeftValue":"","Func":1,"RightValue":""}.
                    // Assignment adds missing keys and replaces existing ones alike.
                    flowconfiguration["AlwaysEnabled"] = false;
                    flowconfiguration["LeftValue"] = "";
                    flowconfiguration["Func"] = 1;
                    flowconfiguration["RightValue"] = "";
                }

                var flowconfigurationString = serializer.Serialize(flowconfigurationList);

                // Saving under the key the value was read from replaces the previous JSON for that
                // property.
                portletPropertyService.Set(flowConfigurations.Key, flowconfigurationString);
            }
        }
    }
}
