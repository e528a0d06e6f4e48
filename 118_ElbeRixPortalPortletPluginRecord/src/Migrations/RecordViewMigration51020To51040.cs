/*
 * Adds an IsHidden flag set to false to every entry of each stored RecordView "mappers" property.
 * The constructor rejects null dependencies and keeps them. Execute reads each matching property,
 * deserializes its JSON array, sets the flag on every element, serializes the array again and
 * writes it back under the same key.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Migrations
{
    public class RecordViewMigration51020To51040 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly JavaScriptSerializer serializer;

        public RecordViewMigration51020To51040(
            IPortletPropertySqlServerService portletPropertyService,
            JavaScriptSerializer serializer)
        {
            if (portletPropertyService == null)
            {
                throw new System.ArgumentNullException("portletPropertyService");
            }
            if (serializer == null)
            {
                throw new System.ArgumentNullException("serializer");
            }
            this.portletPropertyService = portletPropertyService;
            this.serializer = serializer;
        }

        public System.Version MigrationVersion { get { return new System.Version(5, 10, 4, 0); } }

        public void Execute()
        {
            foreach (var items in this.portletPropertyService.GetByPropertyName("RecordView", "mappers"))
            {
                // Each value must be a JSON array, and JavaScriptSerializer turns its objects into
                // dictionaries, so elements are addressed by string key below.
                var json = this.serializer.Deserialize<List<dynamic>>(items.Value);
                foreach (dynamic f in json)
                {
                    // The indexer adds the key if it is absent and overwrites it if present, so
                    // running the migration again gives the same stored value.
                    f["IsHidden"] = false;
                }
                var jsonHidden = serializer.Serialize(json);
                // The old value is replaced under its original key.
                this.portletPropertyService.Set(items.Key, jsonHidden);
            }
        }
    }
}
