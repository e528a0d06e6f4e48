/*
 * Migrates stored Filter plugin data. First, raw SQL registers an onRowSelected command for the
 * plugin whose Code is Filter. Then every portlet's "mappers" and "groupHeaders" JSON properties
 * are rewritten. Each value is deserialized into a list of objects, edited in place, reserialized
 * and written back under the same key. Mappers get a fresh Code, lose Position, and have Group
 * renamed to GroupName. Group headers become visible, lose IsEditable and Position, and get a
 * fresh Code.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.Filter.Migrations
{
    public class FilterMigration51010To51020 : IMigration
    {
        
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly IExecuteRawSqlServerService executeRawSqlService;
        private readonly JavaScriptSerializer serializer;

        public FilterMigration51010To51020(IPortletPropertySqlServerService portletPropertyService, IExecuteRawSqlServerService executeRawSqlService, JavaScriptSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.serializer = serializer;
        }
        
        public Version MigrationVersion => new Version(5, 10, 2, 1);
        
        public void Execute()
        {
            // The subquery supplies the Filter plugin's Id as the command's third column value.
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Command] VALUES ('onRowSelected',1, (SELECT Id from Plugin where Code = 'Filter'))", false);
            var records = this.portletPropertyService.GetByPropertyName("Filter", "mappers");

            foreach (var record in records)
            {
                // JavaScriptSerializer turns each JSON object into a Dictionary<string, object>,
                // so the indexer, Remove and Add below work on its keys.
                var filterGroups = this.serializer.Deserialize<List<dynamic>>(record.Value);
                foreach (var filterGroup in filterGroups)
                {
                    // A new random GUID replaces any existing Code, so each run yields different
                    // codes.
                    filterGroup["Code"] = Guid.NewGuid();
                    filterGroup.Remove("Position");
                    // The value is read before Remove so it survives the rename. Dictionary.Add
                    // throws if GroupName is already present.
                    var filterGroupCode = filterGroup["Group"];
                    filterGroup.Remove("Group");
                    filterGroup.Add("GroupName", filterGroupCode);
                }

                var newValue = this.serializer.Serialize(filterGroups);
                this.portletPropertyService.Set(record.Key, newValue);
            }

            var headers = this.portletPropertyService.GetByPropertyName("Filter", "groupHeaders");
            foreach (var header in headers)
            {
                var filterGroups = this.serializer.Deserialize<List<dynamic>>(header.Value);
                foreach (var group in filterGroups)
                {
                    // Indexer assignment adds or overwrites the key. Remove on an absent key does
                    // nothing.
                    group["IsVisible"] = true;
                    group.Remove("IsEditable");
                    group.Remove("Position");
                    group["Code"] = Guid.NewGuid();
                }

                var newValue = this.serializer.Serialize(filterGroups);
                this.portletPropertyService.Set(header.Key, newValue);
            }
        }
    }
}
