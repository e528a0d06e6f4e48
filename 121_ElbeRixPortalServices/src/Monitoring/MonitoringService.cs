/*
 * Calls monitoring endpoints on the flow server over HTTP and returns their payloads. Each method
 * builds a URL from CommonWebConfiguration.FlowServerAddress plus an action name, then sends
 * either a JSON POST body or GET query values. It adds a SITTING_KEY header from the caller's key
 * and a SECRET_TOKEN header from configuration. The reply is deserialized into a
 * FlowServerResponse wrapper and handed to IResponseValidator.Check, whose return value is the
 * payload; the void methods discard it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.Services.ApiCall;
using NServiceKit.Text;

namespace ElbeRix.Portal.Services.Monitoring
{
  public class MonitoringService : IMonitoringService
  {
    private readonly IResponseValidator responseValidator;

    public MonitoringService(IResponseValidator responseValidator)
    {
      if (responseValidator == null)
        throw new ArgumentNullException("responseValidator");  
      
      this.responseValidator = responseValidator;
    }

    public List<HeaderViewModel> GetApplicationInstanceHeader(Guid sittingKey,
    SharedMonitoredApplicationInstancesRequest applicationInstancesRequest)
    {
      // The request object goes as the JSON body, and the reply is read as a FlowServerResponse
      // holding a list of HeaderViewModel.
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringGetApplicationInstanceHeader")
        .PostJsonToUrl(applicationInstancesRequest, webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<List<HeaderViewModel>>>();

      return responseValidator.Check(result);
    }

    /// <summary>
    /// Same POST pattern as the header call, but the payload is read as a
    /// SharedExtendedQueryResponse of monitored application instances.
    /// </summary>
    public SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetApplicationInstances(Guid sittingKey,
      SharedMonitoredApplicationInstancesRequest applicationInstancesRequest)
    {
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringGetMonitoringApplicationInstances")
        .PostJsonToUrl(applicationInstancesRequest, webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>>();

      return responseValidator.Check(result);
    }

    /// <summary>
    /// The language code is escaped before it is concatenated into the query string.
    /// </summary>
    public List<SharedMonitoringApplication> GetApplications(Guid sittingKey, string languageCode)
    {
      // A null language code is sent as an empty value; escaping keeps characters such as & or =
      // inside the parameter.
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringGetApplications" + "?LANGUAGE_CODE=" + Uri.EscapeDataString(languageCode ?? string.Empty))
        .GetJsonFromUrl(webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<List<SharedMonitoringApplication>>>();

      return responseValidator.Check(result);
    }

    /// <summary>
    /// Posts a SharedMonitoringTasksRequest body and reads back a SharedExtendedQueryResponse of
    /// tasks.
    /// </summary>
    public SharedExtendedQueryResponse<SharedMonitoringTask> GetApplicationTasks(Guid sittingKey,
      SharedMonitoringTasksRequest tasksRequest)
    {
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringGetApplicationTasks")
        .PostJsonToUrl(tasksRequest, webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>>();

      return responseValidator.Check(result);
    }

    /// <summary>
    /// Here the sitting key is a string and goes into the header unchanged, whereas the Guid
    /// overloads call ToString.
    /// </summary>
    public Dictionary<string, string> GetLoginsForReassigning(string sittingKey)
    {
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringGetLoginsForReassigning")
        .GetJsonFromUrl(webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey);
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<Dictionary<string, string>>>();

      return responseValidator.Check(result);
    }

    /// <summary>
    /// Query values are escaped before being concatenated, so reserved URL characters in a user name
    /// stay within its value.
    /// </summary>
    public bool IsSelectedUserAllowed(string sittingKey, string newPeggedUser, Guid handoverIdentity, string languageCode)
    {
      // The handover Guid is appended in its default string form, which holds only hex digits and
      // hyphens, so it needs no escaping. The user name and language code are escaped, and null
      // becomes empty.
      var result =
        (CommonWebConfiguration.FlowServerAddress + "PortalMonitoringIsSelectedUserAllowed" + "?HANDOVER_ID=" + handoverIdentity + "&USER_NAME=" + Uri.EscapeDataString(newPeggedUser ?? string.Empty) + "&LANGUAGE_CODE=" + Uri.EscapeDataString(languageCode ?? string.Empty))
        .GetJsonFromUrl(webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey);
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<bool?>>();

      var allowed = responseValidator.Check(result);

      // Comparing the nullable bool to true makes a null payload count as not allowed.
      return allowed == true;
    }

    public void ReassignTask(Guid sittingKey, Guid handoverIdentity, string newPeggedUser)
    {
      // Builds the same HANDOVER_ID and USER_NAME query as IsSelectedUserAllowed, without a
      // language code.
      var result = (
        CommonWebConfiguration.FlowServerAddress + "PortalMonitoringReassignTask" +
        "?HANDOVER_ID=" + handoverIdentity + "&USER_NAME=" + Uri.EscapeDataString(newPeggedUser ?? string.Empty))
        .GetJsonFromUrl(webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<string>>();

      // The string payload is not used; the call is made only so the validator checks the
      // response.
      responseValidator.Check(result);
    }

    public void RemoveTask(Guid sitting, Guid handoverIdentity, Guid processId)
    {
      // Both ids are Guids, so they are appended without escaping.
      var result = (
        CommonWebConfiguration.FlowServerAddress + "PortalMonitoringRemoveTask" +
        "?HANDOVER_ID=" + handoverIdentity + "&PROCESS_ID=" + processId)
        .GetJsonFromUrl(webReq =>
        {
          webReq.Headers.Add("SITTING_KEY", sitting.ToString());
          webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
        })
        .FromJson<ElbeRix.Flow.Communication.FlowServerResponse<string>>();

      responseValidator.Check(result);
    }
  }
}
