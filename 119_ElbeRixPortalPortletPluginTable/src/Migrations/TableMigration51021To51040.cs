/*
 * Adds a DefaultColumnWidth property to the Table portlet with the value "150" when executed. It
 * is marked with migration version 5.10.4.0.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TableMigration51021To51040 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;

        public TableMigration51021To51040(IPortletPropertySqlServerService portletPropertyService)
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException(nameof(portletPropertyService));
            }

            this.portletPropertyService = portletPropertyService;
        }

        public Version MigrationVersion => new Version(5, 10, 4, 0);

        public void Execute()
        {
            // The width is passed as the string "150", not as a number, matching the string values
            // the other migrations store.
            portletPropertyService.CreateNew("Table", "DefaultColumnWidth", "150");
        }
    }
}
