using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;

namespace Elberix.Flow.Client.Portal2.Services.Datasource
{
	/// <summary>
	/// Runs data source workflows for a session identified by its sitting key.
	/// </summary>
	public interface IDataSourceService
	{
		/// <summary>
		/// Retrieve datasource workflow configuration
		/// </summary>
		/// <param name="sittingKey">Sitting key</param>
		/// <param name="workflowIdentifier">Workflow identifier</param>
		Task<SharedDataSourceWorkflowConfig> GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier);

		/// <summary>
		/// Collect data for given datasource
		/// </summary>
		/// <param name="sittingKey">Sitting key</param>
		/// <param name="dataSourceRequest">DataSource request</param>
		/// <returns></returns>
		Task<SharedDataSourceWorkflowResponse> GetData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest);

		/// <summary>
		/// Retrive workflow output data fields
		/// </summary>
		/// <param name="sittingKey">Sitting key</param>
		/// <param name="workflowId">Workflow identifier</param>
		/// <param name="outputVariable">Output variable</param>
		/// <returns></returns>
		Task<IList<string>> GetWorkflowDataFieldNames(Guid sittingKey, Guid workflowId, string outputVariable);

        /// <summary>
        /// Retrieve binary type of datasource
        /// </summary>
        /// <param name="sittingKey">Sitting key</param>
        /// <param name="dataSourceRequest">DataSource request</param>
        /// <returns></returns>
        Task<Stream> GetBinaryData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest);
    }
}
