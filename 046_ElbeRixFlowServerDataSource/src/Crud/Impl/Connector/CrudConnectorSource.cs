/*
 * Stores and queries connectors, connector services and connector configuration keys through an
 * ICrudStore for the server's IConnectorSource. Connectors live in two tables: plain
 * ConnectorRecord rows looked up by name, and ServiceConnectorRecord rows that belong to a
 * connector service and are looked up by Id. Writes are routed between the two tables by the
 * IsConnectorService flag, and list reads merge both. Single-table work goes through Store.On or
 * Store.From, while connector work opens one connection that serves both connector tables for the
 * length of a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Connector
{
    public class CrudConnectorSource : IConnectorSource, ITableDeclarant
    {
        public CrudConnectorSource(ICrudStore store, ICrudStoreSerializer serializer)
        {
            Store = store;
            Serializer = serializer;
        }

        /// <summary>
        /// Lazy iterator: the four declarations are produced only when the caller enumerates the
        /// result, one per record type this class reads or writes.
        /// </summary>
        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<ConnectorConfigurationKeyRecord>();
            yield return this.Declare<ConnectorRecord>();
            yield return this.Declare<ConnectorServiceRecord>();
            yield return this.Declare<ServiceConnectorRecord>();
        }

        public ICrudStore Store { get; }

        public ICrudStore Archive { get; }

        private ICrudStoreSerializer Serializer { get; }

        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        /// <summary>
        /// Removes every configuration key owned by the given connector service; connectors and the
        /// service row are untouched here.
        /// </summary>
        public void DeleteConfigurationKeys(Guid connectorService)
        {
            OnKeys(keys =>
            {
                keys.When(k => k.ConnectorService).IsEqualTo(connectorService).Delete();
            });
        }

        /// <summary>
        /// With an id, deletes only the service connector with that Id and ignores name; without
        /// one, deletes plain connectors by Name. DeleteConnector("x") therefore never touches the
        /// service-connector table.
        /// </summary>
        public void DeleteConnector(string name, Guid? id = null)
        {
            OnConnector((connector, service) =>
            {
                if (id.HasValue)
                    service.When(s => s.Id).IsEqualTo(id.Value).Delete();
                else
                    connector.When(c => c.Name).IsEqualTo(name).Delete();
            });
        }

        /// <summary>
        /// Deletes only the connector service row; no delete is issued here against its
        /// configuration keys or the service connectors that reference it.
        /// </summary>
        public void DeleteConnectorService(Guid id)
        {
            OnConnectorService(service =>
            {
                service.When(s => s.Id).IsEqualTo(id).Delete();
            });
        }

        public List<ServerConnectorConfigurationKey> GetConnectorConfigurationKeys(Guid connectorServiceId)
        {
            return FromKeys<List<ServerConnectorConfigurationKey>>(keys =>
            {
                return keys
                    .When(k => k.ConnectorService)
                    .IsEqualTo(connectorServiceId)
                    .ConvertAll(k => k.ToServerConnectorConfigurationKey(Serializer));
            });
        }

        /// <summary>
        /// ToList runs inside the callback so the lazy Union is enumerated before FromConnector
        /// disposes the connection; Union also drops entries that compare equal.
        /// </summary>
        public List<SharedConnectorConfiguration> GetConnectorConfigurations()
        {
            return FromConnector<List<SharedConnectorConfiguration>>((connector, service) =>
            {
                return connector.QueryAll().Select(c =>
                    c.ToSharedConnectorConfiguration(Serializer))
                        .Union(service.QueryAll().Select(s =>
                        {
                            var configuration = s.ToSharedConnectorConfiguration(Serializer);
                            // Each service connector triggers its own lookup through Store.From,
                            // separate from the connection open here; if the service row is
                            // missing, ConnectorServiceName and OutOfProcessManagement keep what
                            // the conversion set.
                            var connectorService = GetConnectorServiceOrNull(s.ConnectorService);
                            if (connectorService != null)
                            {
                                configuration.ConnectorServiceName = connectorService.DisplayName;
                                configuration.OutOfProcessManagement = connectorService.SupportsOutOfProcessManagement;
                            }
                            return configuration;
                        }))
                    .ToList();
            });
        }

        /// <summary>
        /// With an id, searches only service connectors by Id. Without one, it tries plain
        /// connectors by name first and then service connectors by the same name in a second
        /// connection. For example, a name that exists only on a service connector makes the first
        /// query return null, so the ?? runs the second.
        /// </summary>
        public ServerConnector GetConnectorOrNull(string name, Guid? id = null)
        {
            if (id.HasValue)
            {
                return FromConnector<ServerConnector>((connector, service) =>
                {
                    // QuerySingle yields an optional match; Otherwise(() => null) turns no match
                    // into the null this method returns.
                    return service
                        .When(s => s.Id)
                        .IsEqualTo(id.Value)
                        .QuerySingle()
                        .Select(s => s.ToServerConnector(Serializer))
                        .Otherwise(() => null);
                });
            }
            else
            {
                return FromConnector<ServerConnector>((connector, service) =>
                {
                    return connector
                        .When(c => c.Name)
                        .IsEqualTo(name)
                        .QuerySingle()
                        .Select(c => c.ToServerConnector(Serializer))
                        .Otherwise(() => null);
                }) ?? FromConnector<ServerConnector>((connector, service) =>
                {
                    return service
                        .When(c => c.Name)
                        .IsEqualTo(name)
                        .QuerySingle()
                        .Select(c => c.ToServerConnector(Serializer))
                        .Otherwise(() => null);
                });
            }
        }

        public List<ServerConnector> GetConnectors()
        {
            return FromConnector<List<ServerConnector>>((connector, service) =>
            {
                return connector.QueryAll().Select(c =>
                    c.ToServerConnector(Serializer))
                        .Union(service.QueryAll().Select(s =>
                    s.ToServerConnector(Serializer))).ToList();
            });
        }

        public ServerConnectorService GetConnectorServiceOrNull(Guid id)
        {
            return FromConnectorService<ServerConnectorService>(service =>
            {
                return service
                    .When(s => s.Id)
                    .IsEqualTo(id)
                    .QuerySingle()
                    .Select(s => s.ToServerConnectorService())
                    .Otherwise(() => null);
            });
        }

        public List<ServerConnectorService> GetConnectorServices()
        {
            return FromConnectorService(service =>
            {
                return service.ConvertAll(s => s.ToServerConnectorService());
            });
        }

        /// <summary>
        /// Scans only the plain connector table, so service connectors are never returned; 0 is the
        /// same unknown code that ServiceConnectorRecord maps to null.
        /// </summary>
        public List<ServerConnector> GetConnectorsWithUnknownAuthenticationStatus()
        {
            return FromConnector<List<ServerConnector>>((connector, service) =>
                connector
                    .QueryAll()
                    .Where(c =>
                        c.RequiresAuthentication == 0)
                    .Select(c => c.ToServerConnector(Serializer))
                    .ToList());
        }

        /// <summary>
        /// Routes by IsConnectorService. On the service path, a missing Id or ConnectorService
        /// throws ProgrammerSanityException, and RequiresAuthentication is stored as 1 or 2, never
        /// as the unknown 0.
        /// </summary>
        public void SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration)
        {
            if (connectorConfiguration.IsConnectorService)
            {
                OnConnector((connector, service) =>
                {
                    service.InsertOrReplace(ServiceConnectorRecord.FromSharedConnectorConfiguration(connectorConfiguration, Serializer));
                });
            }
            else
            {
                OnConnector((connector, service) =>
                {
                    connector.InsertOrReplace(ConnectorRecord.FromSharedConnectorConfiguration(connectorConfiguration, Serializer));
                });
            }
        }

        /// <summary>
        /// One OnKeys call per key rather than one for the batch; an empty list writes nothing, and
        /// a null list throws NullReferenceException at the foreach.
        /// </summary>
        public void StoreOrUpdateConfigurationKeys(List<ServerConnectorConfigurationKey> configurationKeys)
        {
            foreach (var key in configurationKeys)
            {
                OnKeys(keys =>
                {
                    keys.InsertOrReplace(ConnectorConfigurationKeyRecord.FromServerConnectorConfigurationKey(key, Serializer));
                });
            }
        }

        /// <summary>
        /// Same routing as SaveConnectorConfiguration, but from a ServerConnector, whose nullable
        /// RequiresAuthentication keeps the unknown state as 0 on the service path.
        /// </summary>
        public void StoreOrUpdateConnector(ServerConnector connector)
        {
            if (connector.IsConnectorService)
            {
                OnConnector((_, service) =>
                {
                    service.InsertOrReplace(ServiceConnectorRecord.FromServerConnector(connector, Serializer));
                });
            }
            else
            {
                OnConnector((connectors, _) =>
                {
                    connectors.InsertOrReplace(ConnectorRecord.FromServerConnector(connector, Serializer));
                });
            }
        }

        public void StoreOrUpdateConnectorService(ServerConnectorService connectorService)
        {
            OnConnectorService(service =>
            {
                service.InsertOrReplace(ConnectorServiceRecord.FromServerConnector(connectorService));
            });
        }

        /// <summary>
        /// Same body as StoreOrUpdateConnectorService, so both reach the store through
        /// InsertOrReplace.
        /// </summary>
        public void UpdateConnectorService(ServerConnectorService connectorService)
        {
            OnConnectorService(service =>
            {
                service.InsertOrReplace(ConnectorServiceRecord.FromServerConnector(connectorService));
            });
        }

        /// <summary>
        /// The single-table helpers pass the delegate to Store.On or Store.From; the record type in
        /// the delegate's table parameter selects the table.
        /// </summary>
        private void OnKeys(Action<CrudTable<ConnectorConfigurationKeyRecord>> action)
        {
            Store.On(action);
        }

        private T FromKeys<T>(Func<CrudTable<ConnectorConfigurationKeyRecord>, T> func)
        {
            return Store.From(func);
        }

        private void OnConnectorService(Action<CrudTable<ConnectorServiceRecord>> action)
        {
            Store.On(action);
        }

        private T FromConnectorService<T>(Func<CrudTable<ConnectorServiceRecord>, T> func)
        {
            return Store.From(func);
        }

        /// <summary>
        /// Opens one connection, hands the callback both connector tables from it, and disposes it
        /// when the callback returns, so all table work must finish inside the callback.
        /// </summary>
        private void OnConnector(Action<CrudTable<ConnectorRecord>, CrudTable<ServiceConnectorRecord>> action)
        {
            using (var connection = Store.Connect())
                action(connection.Table<ConnectorRecord>(), connection.Table<ServiceConnectorRecord>());
        }

        /// <summary>
        /// A lazy sequence returned from the callback would be enumerated after the connection is
        /// disposed, which is why callers end with ToList.
        /// </summary>
        private T FromConnector<T>(Func<CrudTable<ConnectorRecord>, CrudTable<ServiceConnectorRecord>, T> query)
        {
            using (var connection = Store.Connect())
                return query(connection.Table<ConnectorRecord>(),
                             connection.Table<ServiceConnectorRecord>());
        }
    }
}
