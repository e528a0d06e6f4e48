/*
 * Upgrades stored Filter plugin settings to version 5.10.2.0. It first inserts an onRowSelected
 * command row for the Filter plugin through raw SQL, then rewrites every stored "mappers" and
 * "groupHeaders" property value. Each value is parsed as JSON, each element is edited in place,
 * and the result is serialized back and saved under the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Filter.Migrations
{
    public class FilterPluginMigration5_10_1_0To5_10_2_0 : IFilterPluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;
        private readonly IExecuteRawSqlService _executeRawSqlService;

        public FilterPluginMigration5_10_1_0To5_10_2_0(
            IPortletPropertyService portletPropertyService,
            IExecuteRawSqlService executeRawSqlService)
        {
            if (portletPropertyService == null) { throw new ArgumentNullException(nameof(portletPropertyService)); }
            if (executeRawSqlService == null) { throw new ArgumentNullException(nameof(executeRawSqlService)); }

            _portletPropertyService = portletPropertyService;
            _executeRawSqlService = executeRawSqlService;
        }

        public string MigrationVersion => "5.10.2.0";

        public void Execute()
        {
            // The Filter plugin's Id is looked up by its Code inside the same SQL statement.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Command] VALUES ('onRowSelected',1, (SELECT Id from Plugin where Code = 'Filter'))", false);
            // migration for mappers
            var portletFilterMapperMappers = _portletPropertyService.GetByPropertyName("Filter", "mappers");

            foreach (var portletFilterMapperMapper in portletFilterMapperMappers)
            {
                // The value is parsed without a target type, so each element is a JObject that can
                // be edited through dynamic members.
                dynamic maps = JsonConvert.DeserializeObject(portletFilterMapperMapper.Value);

                foreach (var map in maps)
                {
                    // A fresh Guid is generated for each element.
                    map.Code = Guid.NewGuid();
                    ((JObject)map).Remove("Position");
                    // GroupName is read before Group is removed, because the removal discards the
                    // nested object.
                    var groupName = PrimitiveExtensions.ToNullSafeString(map.Group.GroupName);
                    ((JObject)map).Remove("Group");
                    // Group is re-added as a plain string, so {"Group":{"GroupName":"A"}} becomes
                    // {"Group":"A"}.
                    map.Group = groupName;
                }

                var portletFilterMapperMapperEditedValue = JsonConvert.SerializeObject(maps);
                // Overwrites the original value under its existing key.
                _portletPropertyService.Set(portletFilterMapperMapper.Key, portletFilterMapperMapperEditedValue);
            }

            // migration for group headers
            var portletFilterMapperGroupHeaders = _portletPropertyService.GetByPropertyName("Filter", "groupHeaders");

            foreach (var portletFilterMapperGroupHeader in portletFilterMapperGroupHeaders)
            {
                dynamic headers = JsonConvert.DeserializeObject(portletFilterMapperGroupHeader.Value);
                foreach (var header in headers)
                {
                    // Every header is made visible, whatever its earlier value.
                    header.IsVisible = true;
                    ((JObject)header).Remove("IsEditable");
                    ((JObject)header).Remove("Position");
                    header.Code = Guid.NewGuid();
                }

                var portletFilterMapperGroupHeaderEditedValue = JsonConvert.SerializeObject(headers);
                _portletPropertyService.Set(portletFilterMapperGroupHeader.Key, portletFilterMapperGroupHeaderEditedValue);
            }

        }
    }
}
