using System;
using System.Collections.Generic;

using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi
{
	public class WebServiceConnectorNotLoadedApiSource : AssemblyApiSource, IApiSourceExtended
    {
		public WebServiceConnectorNotLoadedApiSource()
		{}

	    public Trinket Execute(OperationDescription operation, string username, string password, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
	    {
		    // Operations can never be executed here; this source only serves metadata.
		    throw new NotSupportedException();
	    }

	    /// <summary>
	    /// A new dummy service is returned on every read.
	    /// </summary>
	    public IApiConnectorMetadataService MetadataService => new DummyMetadataService();

	    /// <summary>
	    /// This class is used to fake a response when you try to use a web service connector that
	    /// you have not created in the current Flow version. This might occur when
	    /// some process definition configures a value mapping using a web service connector that
	    /// has not been created in this Flow instance.
	    /// 
	    /// It would have been nice to be able to return null in the properties, but apparently not allowed by Contract validation.
	    /// </summary>
	    private class DummyMetadataService : IApiConnectorMetadataService
	    {
		    public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
		    {
		        // A single placeholder node with id "notloaded" tells the user to recreate the
		        // connector.
		        return new GetRootNodesResponse
		        {
		            ApiTreeNodes = new List<ApiTreeNode>
		            {
		                new AssemblyApiTreeNode("notloaded", "Connector not existing or not usable - try recreating the connector in Environment section of Flow Studio.")
		            }
		        };
		    }

		    public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
		    {
		        // Children, operations and parameters all come back as empty lists.
		        return new GetChildNodesResponse {ApiTreeNodes = new List<ApiTreeNode>()};
		    }

		    public GetOperationsResponse GetOperations(GetOperationsRequest request)
		    {
		        return new GetOperationsResponse {Operations = new List<OperationDescription>()};
		    }

		    public GetParametersResponse GetParameters(GetParametersRequest request)
		    {
		        return new GetParametersResponse {Parameters = new List<MethodParameterDescription>()};
		    }

		    public IEnumerable<Type> ContractTypes { get; }
	    }
	}
}
