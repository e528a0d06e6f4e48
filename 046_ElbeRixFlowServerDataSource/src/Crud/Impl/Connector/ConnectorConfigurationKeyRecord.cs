/*
 * Maps a connector configuration key between the server-side ServerConnectorConfigurationKey and a
 * flat row of the DBConnectorConfigurationKey table. Both conversion methods copy the scalar
 * fields one to one. Only AllowedValues passes through the ICrudStoreSerializer, so the list of
 * key/value pairs is stored as a single string column. Reading a row back therefore needs a
 * serializer that understands the format used when it was written.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector
{
    using System;
    using System.Collections.Generic;

    using Server.DC;

    [Table("DBConnectorConfigurationKey")]
    public class ConnectorConfigurationKeyRecord
    {
        /// <summary>
        /// Id and ConnectorService both carry PrimaryKey, so the pair of them is marked as the row
        /// key, not Id alone.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable, so a key with no parent stores null here.
        /// </summary>
        public Guid? ParentId { get; set; }
        [PrimaryKey]
        public Guid ConnectorService { get; set; }
        public string Type { get; set; }
        public string DisplayName { get; set; }
        public bool Optional { get; set; }
        /// <summary>
        /// Serialized text of the allowed values list, written by
        /// FromServerConnectorConfigurationKey and read back by ToServerConnectorConfigurationKey.
        /// </summary>
        public string AllowedValues { get; set; }
        public int Order { get; set; }
        public string DefaultValue { get; set; }

        public static ConnectorConfigurationKeyRecord FromServerConnectorConfigurationKey(
            ServerConnectorConfigurationKey serverConnectorConfigurationKey, ICrudStoreSerializer serializer)
        {
            return new ConnectorConfigurationKeyRecord
            {
                Id = serverConnectorConfigurationKey.Id,
                ParentId = serverConnectorConfigurationKey.ParentId,
                ConnectorService = serverConnectorConfigurationKey.ConnectorService,
                Type = serverConnectorConfigurationKey.Type,
                DisplayName = serverConnectorConfigurationKey.DisplayName,
                Optional = serverConnectorConfigurationKey.Optional,
                AllowedValues = serializer.Serialize(serverConnectorConfigurationKey.AllowedValues),
                Order = serverConnectorConfigurationKey.Order,
                DefaultValue = serverConnectorConfigurationKey.DefaultValue
            };
        }

        /// <summary>
        /// This is the inverse of FromServerConnectorConfigurationKey. AllowedValues is always
        /// deserialized as List&lt;KeyValuePair&lt;string,string&gt;&gt;, whatever collection type
        /// it was serialized from.
        /// </summary>
        public ServerConnectorConfigurationKey ToServerConnectorConfigurationKey(ICrudStoreSerializer serializer)
        {
            return new ServerConnectorConfigurationKey
            {
                Id = Id,
                ParentId = ParentId,
                ConnectorService = ConnectorService,
                Type = Type,
                DisplayName = DisplayName,
                Optional = Optional,
                AllowedValues = serializer.Deserialize<List<KeyValuePair<string,string>>>(AllowedValues),
                Order = Order,
                DefaultValue = DefaultValue
            };
        }
    }
}
