/*
 * Rewrites stored RecordView portlet settings into a new shape. For each stored value of
 * "mappers", "flowConfigurations" and "groupHeaders", Execute parses the JSON list, edits each
 * item in place, serializes it back and saves it under the same key. Every item gets a new Code.
 * Mappers lose Position, and their nested Group object becomes its GroupName. Group headers become
 * visible and lose IsEditable and Position.
 */
using AutoMapper.Internal;
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Migrations
{
    public class RecordViewMigration51010To51020 : IMigration
    {
        private readonly IPortletPropertySqlServerService portletPropertyService;
        private readonly JavaScriptSerializer serializer;

        public RecordViewMigration51010To51020(IPortletPropertySqlServerService portletPropertyService, JavaScriptSerializer serializer)
        {
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>
        /// Version that identifies this migration through IMigration.
        /// </summary>
        public Version MigrationVersion => new Version(5, 10, 2, 1);

        public void Execute()
        {
            foreach (var mapperSetting in portletPropertyService.GetByPropertyName("RecordView", "mappers"))
            {
                // JavaScriptSerializer turns each JSON object into a string-keyed dictionary, so
                // the indexers and Remove below edit keys directly, and reading a missing key
                // throws.
                var mappers = serializer.Deserialize<List<dynamic>>(mapperSetting.Value);
                foreach (var mapper in mappers)
                {
                    mapper["Code"] = Guid.NewGuid();
                    mapper.Remove("Position");
                    // GroupName must be read before Group is removed, because the nested object is
                    // gone afterwards. For example, a Group of {"GroupName":"Main"} becomes
                    // "Main".
                    var groupName = PrimitiveExtensions.ToNullSafeString(mapper["Group"]["GroupName"]);
                    mapper.Remove("Group");
                    mapper["Group"] = groupName;
                }
                var newValue = serializer.Serialize(mappers);
                // Each setting is saved as soon as it is converted, so a failure on a later one
                // leaves the earlier ones already rewritten.
                portletPropertyService.Set(mapperSetting.Key, newValue);
            }

            foreach (var flowConfigSetting in portletPropertyService.GetByPropertyName("RecordView", "flowConfigurations"))
            {
                var flowConfigs = serializer.Deserialize<List<dynamic>>(flowConfigSetting.Value);
                foreach (var flowConfig in flowConfigs)
                {
                    // Running the migration again gives every item a different Code.
                    flowConfig["Code"] = Guid.NewGuid();
                }
                var newValue = serializer.Serialize(flowConfigs);
                portletPropertyService.Set(flowConfigSetting.Key, newValue);
            }

            foreach (var groupHeaderSetting in portletPropertyService.GetByPropertyName("RecordView", "groupHeaders"))
            {
                var groupHeaders = serializer.Deserialize<List<dynamic>>(groupHeaderSetting.Value);
                foreach (var groupHeader in groupHeaders)
                {
                    groupHeader["Code"] = Guid.NewGuid();
                    groupHeader["IsVisible"] = true;
                    groupHeader.Remove("IsEditable");
                    groupHeader.Remove("Position");
                }
                var newValue = serializer.Serialize(groupHeaders);
                portletPropertyService.Set(groupHeaderSetting.Key, newValue);
            }
        }
    }
}
