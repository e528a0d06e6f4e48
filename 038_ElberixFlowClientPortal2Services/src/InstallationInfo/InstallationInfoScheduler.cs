/*
 * Holds in-memory flags that limit how often the portal endpoint is sent.
 */
namespace Elberix.Flow.Client.Portal2.Services.InstallationInfo
{
    public class InstallationInfoScheduler : IInstallationInfoScheduler
    {
        public bool FlowHomeAlreadyUpdated { get; set; }
        public DateTime LastHomeUpdateAttemptDate { get; set; }
    }
}
