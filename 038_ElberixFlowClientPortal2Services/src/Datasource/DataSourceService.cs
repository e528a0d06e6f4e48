/*
 * Wraps the flow server's data-source endpoints for workflows. It can read a workflow's
 * data-source configuration, run a request for rows or for binary content, and list the field
 * names of a workflow output. Every method sends the sitting key and shared SSO secret as headers.
 * The configuration and field-name lookups are GETs that pass identifiers as parameters, while the
 * data and binary requests are POSTs that carry the request body.
 */
namespace Elberix.Flow.Client.Portal2.Services.Datasource;

using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

public class DataSourceService : IDataSourceService
{
  private readonly ISettings settings;
  private readonly IFlowServerRestClient flowServerRestClient;

  public DataSourceService(ISettings settings, IFlowServerRestClient flowServerRestClient)
  {
    this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
  }

  public async Task<SharedDataSourceWorkflowConfig> GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier)
  {
    var parameterList = NcParameterList.New()
      .WorkflowIdentity(workflowIdentifier);

    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    return await flowServerRestClient.ExecuteGetAsync<SharedDataSourceWorkflowConfig>("PortalDataSourceGetDataSourceWorkflowConfig", parameterList, headerList);
  }

  /// <summary>
  /// Returns the response as a Stream rather than as a deserialized object.
  /// </summary>
  public async Task<Stream> GetBinaryData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
  {
    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    // Here the request is serialized to JSON with Newtonsoft and passed as a string, while GetData
    // hands the object itself to ExecutePostAsync.
    var requestContent = JsonConvert.SerializeObject(dataSourceRequest);

    return await flowServerRestClient.ExecuteBinaryDataAsync(HttpMethod.Post, "PortalDataSourceGetWorkflowBinaryData", headerList, requestContent);
  }

  public async Task<SharedDataSourceWorkflowResponse> GetData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
  {
    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    // Only this call passes an explicit timeout; the other calls in this class use the client's
    // default.
    return await flowServerRestClient.ExecutePostAsync<SharedDataSourceWorkflowResponse>("PortalDataSourceGetWorkflowData", default, headerList, dataSourceRequest, timeout: 600000);
  }

  public async Task<IList<string>> GetWorkflowDataFieldNames(Guid sittingKey, Guid workflowId, string outputVariable)
  {
    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    // The output variable name is sent as the CustomPropertyName parameter, next to the workflow
    // identity.
    var parameterList = NcParameterList.New()
                                       .WorkflowIdentity(workflowId)
                                       .CustomPropertyName(outputVariable);

    return await flowServerRestClient.ExecuteGetAsync<IList<string>>("PortalDataSourceGetWorkflowDataFieldNames", parameterList, headerList);
  }
}
