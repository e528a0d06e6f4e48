/*
 * Extends IApiSource with running one described operation and exposing the metadata service.
 * Execute takes credentials and task authorizations together with the runtime trinket space,
 * treasurer, packing kit and table factory, and returns a Trinket.
 */
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
    public interface IApiSourceExtended : IApiSource
    {
        Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory);
        IApiConnectorMetadataService MetadataService { get; }
    }
}
