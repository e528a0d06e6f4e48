/*
 * Reports the portal endpoint to Flow Home through a POST to the Flow Server, at most one attempt
 * per calendar day until one succeeds. The success flag and the last attempt time live on the
 * scheduler object, not in this service. Any exception is logged by its message and swallowed, so
 * callers never see a failure.
 */
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Server.Communication.ComponentInstallation;

namespace Elberix.Flow.Client.Portal2.Services.InstallationInfo
{
    public class InstallationInfoService : IInstallationInfoService
    {
        private IInstallationInfoScheduler InstallationInfoScheduler { get; }
        private IFlowServerRestClient FlowServerRestClient { get; }
        private ILog Logger { get; }

        public InstallationInfoService(IInstallationInfoScheduler installationInfoScheduler, IFlowServerRestClient flowServerRestClient,
            ILog logger)
        {
            this.InstallationInfoScheduler = installationInfoScheduler;
            FlowServerRestClient = flowServerRestClient;
            Logger = logger;
        }

        public void SendPortal2InfoToFlowHome(string portal2Endpoint)
        {
            try
            {
                if (this.InstallationInfoScheduler.FlowHomeAlreadyUpdated)
                {
                    Logger.Debug("SendPortal2InfoToFlowHome - already done.");
                    return;
                }

                // The default DateTime has a date other than today, so the first call goes ahead.
                // If a morning attempt returns false, later calls that day stop here, and the next
                // day it tries again.
                if (this.InstallationInfoScheduler.LastHomeUpdateAttemptDate.Date == DateTime.Now.Date)
                {
                    Logger.Debug("SendPortal2InfoToFlowHome - already invoked today.");
                    return;
                }

                // Endpoints that are empty or contain "localhost" anywhere are skipped, and no
                // attempt date is recorded for them.
                if (string.IsNullOrEmpty(portal2Endpoint) || portal2Endpoint.Contains("localhost"))
                {
                    Logger.Debug($"SendPortal2InfoToFlowHome - componentEndpoint ('{portal2Endpoint}') not send to Flow Home.");
                    return;
                }

                // The attempt time is stored before the call, so an exception thrown during the
                // POST still counts as today's attempt.
                this.InstallationInfoScheduler.LastHomeUpdateAttemptDate = DateTime.Now;
                this.InstallationInfoScheduler.FlowHomeAlreadyUpdated = UpdatePortalInstallationInfo(portal2Endpoint);
            }
            catch (Exception ex)
            {
                Logger.Error("SendPortal2InfoToFlowHome exception: " + ex.Message);
            }
        }

        private bool UpdatePortalInstallationInfo(string portal2Endpoint)
        {
            var portal2InfoBody = new SharedComponentInstallationUpdatePortal2Info
            {
                Portal2Endpoint = portal2Endpoint
            };

            // The server's boolean reply becomes the already-updated flag. Only a true reply stops
            // all further attempts.
            var response = FlowServerRestClient.ExecutePost<bool>("ComponentInstallationUpdatePortal2Info", null, null, portal2InfoBody);
            Logger.Debug(!response ?
                $"SendPortal2InfoToFlowHome - Flow Server unable to send endpoint to Flow Home." :
                $"SendPortal2InfoToFlowHome - componentEndpoint ('{portal2Endpoint}') sent to Flow Home over Flow Server.");

            return response;
        }
    }
}
