/*
 * Sets IsHidden to false on each mapper in every stored "mappers" property of RecordView portlets,
 * as the step that reports version 5.10.4.0. Each value is parsed as a JSON array, and every
 * element gets the field, whether it is added or overwritten. The array is then serialized again
 * and stored under the same key.
 */
using System;
using Newtonsoft.Json;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Migrations
{
    public class RecordViewPluginMigration5_10_2_0To5_10_4_0 : IRecordViewPluginMigration
    {
        #region Fields

        private readonly IPortletPropertyService _portletPropertyService;

        #endregion

        #region Constructor

        public RecordViewPluginMigration5_10_2_0To5_10_4_0(IPortletPropertyService portletPropertyService)
        {
            if (portletPropertyService == null)
            {
                throw new ArgumentNullException("portletPropertyService");
            }

            _portletPropertyService = portletPropertyService;
        }

        #endregion

        #region Public Members

        public string MigrationVersion
        {
            get { return "5.10.4.0"; }
        }

        public void Execute()
        {
            var items = _portletPropertyService.GetByPropertyName("RecordView", "mappers");
            foreach (var item in items)
            {
                dynamic mappers = JsonConvert.DeserializeObject(item.Value);
                foreach (dynamic mapper in mappers)
                {
                    // Assigning through dynamic on a parsed JSON object creates the property when
                    // it is absent.
                    mapper.IsHidden = false;
                }
                dynamic portletPropertyServiceValue = JsonConvert.SerializeObject(mappers);
                _portletPropertyService.Set(item.Key, portletPropertyServiceValue);
            }
        }

        #endregion
    }
}
