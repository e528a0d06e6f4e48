/*
 * Stores connectors in the DBConnector table, keyed by Name. Rows convert to and from two shapes:
 * ServerConnector and SharedConnectorConfiguration. The configuration and client auth definition
 * dictionaries are kept as serialized strings, and the authentication flag is kept as an integer.
 * ConnectorService has no column, so both read methods set it to null.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector
{
    using System.Collections.Generic;

    using Server.DC;
    using Communication.DC;
    using Communication.DC.Administration;

    [Table("DBConnector")]
    public class ConnectorRecord
    {
        [PrimaryKey]
        public string Name { get; set; }

        public string Description { get; set; }

        public string Species { get; set; }

        public string SerializedConfiguration { get; set; }

        /// <summary>
        /// Encoded flag: both writers store 1 for true and 2 for false. Both readers treat only 1
        /// as true, so 2, 0 or any other value reads back as false.
        /// </summary>
        public int RequiresAuthentication { get; set; }

        public string SerializedAuthDefinition { get; set; }

        /// <summary>
        /// Only the shared-configuration pair fills and reads Tags. FromServerConnector leaves it
        /// null, and ToServerConnector ignores it.
        /// </summary>
        public string Tags { get; set; }

        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

        /// <summary>
        /// Passes the deserialized configuration dictionary through the ServerConnector
        /// constructor, while the auth fields are set by the initializer. ConnectorService is
        /// forced to null because the row does not hold it.
        /// </summary>
        public ServerConnector ToServerConnector(ICrudStoreSerializer serializer)
        {
            return new ServerConnector(Name, Description, Species,
                serializer.Deserialize<Dictionary<string, string>>(SerializedConfiguration))
            {
                ConnectorService = null,
                RequiresAuthentication = RequiresAuthentication == 1,
                ClientAuthDefinition = serializer.Deserialize<Dictionary<string, string>>(SerializedAuthDefinition),
                ClientAuthDefinitionType = ClientAuthDefinitionType
            };
        }

        /// <summary>
        /// Copies Description, which the shared-configuration path does not. The comparison with
        /// true maps any value other than true to 2, so it reads back as false.
        /// </summary>
        public static ConnectorRecord FromServerConnector(ServerConnector connector, ICrudStoreSerializer serializer)
        {
            return new ConnectorRecord
            {
                Name = connector.Name,
                Description = connector.Description,
                Species = connector.Species,
                SerializedConfiguration = serializer.Serialize(connector.Configuration),
                RequiresAuthentication = connector.RequiresAuthentication == true ? 1 : 2,
                SerializedAuthDefinition = serializer.Serialize(connector.ClientAuthDefinition),
                ClientAuthDefinitionType = connector.ClientAuthDefinitionType
            };
        }

        public SharedConnectorConfiguration ToSharedConnectorConfiguration(ICrudStoreSerializer serializer)
        {
            return new SharedConnectorConfiguration
            {
                Name = Name,
                Species = Species,
                Configuration = serializer.Deserialize<Dictionary<string, string>>(SerializedConfiguration),
                ConnectorService = null,
                RequiresAuthentication = RequiresAuthentication == 1,
                ClientAuthDefinition = serializer.Deserialize<Dictionary<string, string>>(SerializedAuthDefinition),
                ClientAuthDefinitionType = ClientAuthDefinitionType,
                Tags = Tags
            };
        }

        /// <summary>
        /// Unlike FromServerConnector, this copies Tags and leaves Description null, because
        /// SharedConnectorConfiguration is not read for a description here.
        /// </summary>
        public static ConnectorRecord FromSharedConnectorConfiguration(SharedConnectorConfiguration connector, ICrudStoreSerializer serializer)
        {
            return new ConnectorRecord
            {
                Name = connector.Name,
                Species = connector.Species,
                SerializedConfiguration = serializer.Serialize(connector.Configuration),
                RequiresAuthentication = connector.RequiresAuthentication ? 1 : 2,
                SerializedAuthDefinition = serializer.Serialize(connector.ClientAuthDefinition),
                ClientAuthDefinitionType = connector.ClientAuthDefinitionType,
                Tags = connector.Tags
            };
        }
    }
}
