using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TablePluginMigration5_10_2_1To5_10_4_0 : ITablePluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;

        public TablePluginMigration5_10_2_1To5_10_4_0(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException(nameof(portletPropertyService));
            }
            _portletPropertyService = portletPropertyService;
        }

        public string MigrationVersion => "5.10.4.0";

        /// <summary>
        /// Adds DefaultColumnWidth to Table portlets with the default "150", passed as a string
        /// rather than a number.
        /// </summary>
        public void Execute()
        {
            _portletPropertyService.CreateNew("Table", "DefaultColumnWidth", "150");
        }
    }
}
