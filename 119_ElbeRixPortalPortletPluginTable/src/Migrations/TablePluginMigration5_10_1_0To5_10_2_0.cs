/*
 * Gives every element of each Table portlet's mappers and flowConfigurations JSON arrays a new
 * Guid Code. Each stored property is parsed, updated element by element, serialized and written
 * back under its own key, mappers first.
 */
using System;
using ElbeRix.Portal.Interfaces;
using Newtonsoft.Json;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TablePluginMigration5_10_1_0To5_10_2_0 : ITablePluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public TablePluginMigration5_10_1_0To5_10_2_0(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException("portletPropertyService");
            }
            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.2.0";

        public void Execute()
        {
            //mappers
            foreach (var property in _portletPropertyService.GetByPropertyName("Table", "mappers"))
            {
                // Parsed without a target type, so the value becomes a Json.NET token tree; the
                // loop below expects an array of objects.
                dynamic mappers = JsonConvert.DeserializeObject(property.Value);

                foreach (dynamic mapper in mappers)
                {
                    // Setting Code through dynamic adds the property or overwrites an existing
                    // one; a new Guid is drawn each run, so running this step again replaces every
                    // code.
                    mapper.Code = Guid.NewGuid();
                }

                var serializedMappers = JsonConvert.SerializeObject(mappers);

                _portletPropertyService.Set(property.Key, serializedMappers);
            }

            //flow configurations
            foreach (var property in _portletPropertyService.GetByPropertyName("Table", "flowConfigurations"))
            {
                dynamic flowConfigurations = JsonConvert.DeserializeObject(property.Value);

                foreach (var flowConfig in flowConfigurations)
                {
                    flowConfig.Code = Guid.NewGuid();
                }

                var serializedFlowConfigurations = JsonConvert.SerializeObject(flowConfigurations);

                _portletPropertyService.Set(property.Key, serializedFlowConfigurations);
            }
        }
    }
}
