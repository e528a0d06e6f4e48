/*
 * Holds one stored connector that belongs to a connector service and converts it to and from
 * ServerConnector and SharedConnectorConfiguration. The configuration and client-auth dictionaries
 * are kept as strings written and read by the ICrudStoreSerializer passed into each mapper.
 * Authentication status is stored as an int with three codes: 0 unknown, 1 required and 2 not
 * required. Both factory methods refuse a connector without an Id or a connector service by
 * throwing ProgrammerSanityException.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector
{
    [Table("DBServiceConnector")]
    public class ServiceConnectorRecord
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Species { get; set; }

        public string SerializedConfiguration { get; set; }

        /// <summary>
        /// Guid of the owning ConnectorServiceRecord; CrudConnectorSource uses it to fetch the
        /// service's display name and out-of-process flag.
        /// </summary>
        public Guid ConnectorService { get; set; }

        /// <summary>
        /// 0 unknown, 1 true, 2 false; ToServerConnector reads any value other than 0 or 1 as
        /// false.
        /// </summary>
        public int RequiresAuthentication { get; set; }

        public string SerializedAuthDefinition { get; set; }

        public string Version { get; set; }

        public string Tags { get; set; }

        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

        /// <summary>
        /// Deserializes both dictionaries and decodes RequiresAuthentication: 0 gives null, 1 gives
        /// true, and 2 or any other value gives false.
        /// </summary>
        public ServerConnector ToServerConnector(ICrudStoreSerializer serializer)
        {
            return new ServerConnector(Name, Description, Species, serializer.Deserialize<Dictionary<string, string>>(SerializedConfiguration))
            {
                Id = Id,
                ConnectorService = ConnectorService,
                RequiresAuthentication = RequiresAuthentication == 0 ? null : RequiresAuthentication == 1,
                ClientAuthDefinition = serializer.Deserialize<Dictionary<string, string>>(SerializedAuthDefinition),
                ClientAuthDefinitionType = ClientAuthDefinitionType,
                Version = Version,
                Tags = Tags
            };
        }

        /// <summary>
        /// Both Id and ConnectorService must be set, otherwise the nested checks fall through to
        /// the exception. RequiresAuthentication is encoded as null to 0, true to 1 and false to 2.
        /// </summary>
        public static ServiceConnectorRecord FromServerConnector(ServerConnector connector, ICrudStoreSerializer serializer)
        {
            if (connector.Id.HasValue)
            {
                if (connector.ConnectorService.HasValue)
                {
                    return new ServiceConnectorRecord()
                    {
                        Id = connector.Id.Value,
                        Name = connector.Name,
                        Description = connector.Description,
                        Species = connector.Species,
                        SerializedConfiguration = serializer.Serialize(connector.Configuration),

                        ClientAuthDefinitionType = connector.ClientAuthDefinitionType,

                        SerializedAuthDefinition = serializer.Serialize(connector.ClientAuthDefinition),

                        ConnectorService = connector.ConnectorService.Value,

                        RequiresAuthentication = connector.RequiresAuthentication.HasValue ? (connector.RequiresAuthentication == true ? 1 : 2) : 0,

                        Version = connector.Version,
                        Tags = connector.Tags,
                    };
                }
            }
            throw new ProgrammerSanityException("Invalid connector setup");
        }

        /// <summary>
        /// Unlike ToServerConnector, this collapses unknown into false: a stored 0 comes out as
        /// RequiresAuthentication false. Description is not copied to the shared form.
        /// </summary>
        public SharedConnectorConfiguration ToSharedConnectorConfiguration(ICrudStoreSerializer serializer)
        {
            return new SharedConnectorConfiguration
            {
                Id = Id,
                Name = Name,
                Species = Species,
                Configuration = serializer.Deserialize<Dictionary<string, string>>(SerializedConfiguration),

                ConnectorService = ConnectorService,

                RequiresAuthentication = RequiresAuthentication == 1,

                ClientAuthDefinition = serializer.Deserialize<Dictionary<string, string>>(SerializedAuthDefinition),

                ClientAuthDefinitionType = ClientAuthDefinitionType,

                Version = Version,
                Tags = Tags
            };
        }

        /// <summary>
        /// Encodes anything but true as 2, so a row read as 0 and saved back through this method
        /// becomes 2, turning unknown into an explicit false. Description is left unset on the new
        /// record.
        /// </summary>
        public static ServiceConnectorRecord FromSharedConnectorConfiguration(SharedConnectorConfiguration connector, ICrudStoreSerializer serializer)
        {
            if (connector.Id.HasValue)
            {
                if (connector.ConnectorService.HasValue)
                {
                    return new ServiceConnectorRecord()
                    {
                        Id = connector.Id.Value,
                        Name = connector.Name,
                        Species = connector.Species,
                        SerializedConfiguration = serializer.Serialize(connector.Configuration),
                        ConnectorService = connector.ConnectorService.Value,
                        RequiresAuthentication = connector.RequiresAuthentication == true ? 1 : 2,
                        SerializedAuthDefinition = serializer.Serialize(connector.ClientAuthDefinition),
                        ClientAuthDefinitionType = connector.ClientAuthDefinitionType,
                        Version = connector.Version,
                        Tags = connector.Tags
                    };
                }
            }
            throw new ProgrammerSanityException("Invalid connector setup");
        }
    }
}
