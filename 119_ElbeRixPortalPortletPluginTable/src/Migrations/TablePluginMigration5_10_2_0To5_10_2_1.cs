/*
 * Rewrites each portlet's stored "flowConfigurations" JSON, as returned by the property service
 * for "Table", and sets four fields on every entry to fixed defaults. Each rewritten value is
 * saved back under the same portlet key. The injected property service is the only state shared
 * between construction and Execute.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TablePluginMigration5_10_2_0To5_10_2_1 : ITablePluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public TablePluginMigration5_10_2_0To5_10_2_1(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException(nameof(portletPropertyService));
            }

            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.2.1";

        public void Execute()
        {
            foreach (
                KeyValuePair<int, string> portlet in
                _portletPropertyService.GetByPropertyName("Table", "flowConfigurations"))
            {
                dynamic flowConfigurationObject = JsonConvert.DeserializeObject(portlet.Value);
                // Each entry is treated as a JSON object, so these four fields are overwritten if
                // present and added if missing.
                foreach (dynamic flowConfiguration in flowConfigurationObject)
                {
                    flowConfiguration.AlwaysEnabled = false;
                    flowConfiguration.LeftValue = "";
                    flowConfiguration.Func = 1;
                    flowConfiguration.RightValue = "";
                }

                string serializedFlowConfiguration = JsonConvert.SerializeObject(flowConfigurationObject);
                _portletPropertyService.Set(portlet.Key, "flowConfigurations", serializedFlowConfiguration);
            }
        }
    }
}
