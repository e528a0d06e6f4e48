/*
 * Reports this web client's or portal's endpoint to Flow Home through the Flow Server remote
 * channel. Both public methods pass a different update delegate into SendComponentInfoToFlowHome.
 * That method is gated by two pieces of instance state: a success flag that stops every later
 * send, and the time of the last attempt, which limits attempts to one per local calendar day.
 * Empty endpoints and endpoints containing "localhost" are never sent.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services;

public class ComponentToFlowHomeService:IComponentToFlowHomeService
{
    public ComponentToFlowHomeService(ILogger logger, IFlowServerRemoteChannelProvider remoteChannelProvider)
    {
        Logger = logger;
        // The channel is fetched once, at construction, and reused for every update.
        RemoteComponentInstallationInfo = new RemoteComponentInstallationInfoServer(remoteChannelProvider.GetFlowServerRemoteChannel(), new JsonDotNetSerializer(), new NullDiagnosticConfiguration());
    }

    ILogger Logger { get; }
    RemoteComponentInstallationInfoServer RemoteComponentInstallationInfo { get; }
    /// <summary>
    /// A single flag serves both endpoint kinds, so a successful web client send also stops later
    /// portal sends, and the reverse.
    /// </summary>
    private bool FlowHomeAlreadyUpdated { get; set; }
    /// <summary>
    /// MinValue makes the first call pass the once-per-day check.
    /// </summary>
    private DateTime LastHomeUpdateAttemptDate { get; set; } = DateTime.MinValue;

    public Task SendWebClientInfoToFlowHome(WebClientToFlowHomeRequest flowHomeRequest)
    {
        try
        {
            // The callee is async, so an exception inside it travels in the returned task. This
            // catch only sees failures raised before the task exists, such as reading a property
            // of a null request.
            return SendComponentInfoToFlowHome(flowHomeRequest.WebClientEndpoint,
                "SendWebClientInfoToFlowHome", UpdateWebClientInstallationInfo);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "SendWebClientInfoToFlowHome exception");
        }
        return Task.CompletedTask;
    }

    public Task SendPortalInfoToFlowHome(PortalToFlowHomeRequest flowHomeRequest)
    {
        try
        {
            return SendComponentInfoToFlowHome(flowHomeRequest.PortalEndpoint,
                "SendPortalInfoToFlowHome", UpdatePortalInstallationInfo);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "SendPortalInfoToFlowHome exception");
        }
        return Task.CompletedTask;
    }

    private async Task SendComponentInfoToFlowHome(string componentEndpoint, string updateInfo, Func<string, Task<bool>> updateFunc)
    {
        if (FlowHomeAlreadyUpdated)
        {
            Logger.LogDebug(updateInfo + " - already done.");
            return;
        }

        // Compares local calendar dates, so an attempt at 23:59 still allows another at 00:01.
        if (LastHomeUpdateAttemptDate.Date == DateTime.Now.Date)
        {
            Logger.LogDebug(updateInfo + " - already invoked today.");
            return;
        }

        // Contains is ordinal and case-sensitive, so only the exact lower-case "localhost" is
        // skipped.
        if (string.IsNullOrEmpty(componentEndpoint) || componentEndpoint.Contains("localhost"))
        {
            Logger.LogDebug(updateInfo + " - componentEndpoint ('" + componentEndpoint + "') not send to Flow Home.");
            return;
        }

        // The attempt is recorded before awaiting, so a failed or throwing update also blocks
        // retries until the next day.
        LastHomeUpdateAttemptDate = DateTime.Now;
        FlowHomeAlreadyUpdated = await updateFunc(componentEndpoint);
        Logger.LogDebug(FlowHomeAlreadyUpdated
            ? updateInfo + " - componentEndpoint ('" + componentEndpoint + "') sent to Flow Home over Flow Server."
            : updateInfo + " - Flow Server unable to send endpoint to Flow Home.");
    }

    private async Task<bool> UpdateWebClientInstallationInfo(string componentEndpoint)
    {
        var info = new SharedComponentInstallationUpdateWebClientInfo
        {
            WebClientEndpoint = componentEndpoint
        };

        var response = await RemoteComponentInstallationInfo.UpdateWebClientInstallationInfo(info);
        // Counts as done only when the remote call succeeded and the server reported true.
        return response.IsSuccess && response.Result;
    }

    private async Task<bool> UpdatePortalInstallationInfo(string componentEndpoint)
    {
        var info = new SharedComponentInstallationUpdatePortalInfo
        {
            PortalEndpoint = componentEndpoint
        };

        var response = await RemoteComponentInstallationInfo.UpdatePortalInstallationInfo(info);
        return response.IsSuccess && response.Result;
    }
}
