/*
 * Defines the limits a license grants to a Flow server: user counts per role, a concurrent session
 * count with a period in minutes, licensed connectors and apps, and the client kinds and features
 * that are allowed. LicenseAppInfo is the entry type for each external app. FlowServerUsageRights
 * is sealed and derives from UsageRights, so it can fill the TUsageRights slot of the license
 * certificate and usage file types. Older stored forms are read by handing the stored object to
 * the archive mapping extension.
 */
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// 2 - LicenseAppInfos added for support of usage rights for external applications
    /// </summary>
    public sealed class FlowServerUsageRights : UsageRights
    {
        public FlowServerUsageRights()
        {
            // Version 2 matches the history entry that added LicenseAppsInfos.
            // LicenseConnectorInfos starts as an empty list, while LicenseAppsInfos is left null.
            Version = 2;
            LicenseConnectorInfos = new List<LicenseConnectorInfo>();
        }

        public int NumberOfTransactionUsers { get; set; }

        public int NumberOfFullUsers { get; set; }

        public int NumberOfMachineUsers { get; set; }

        public int NumberOfLimitedUserWorkflowGrants { get; set; }

        public int NumberOfPortalUsers { get; set; }

        public int NumberOfDesignerUsers { get; set; }

        public int NumberOfAdministratorUsers { get; set; }

        public int MaxNumberOfConcurrentSessions { get; set; }

        public int TimePeriodMinutesConcurrentSessions { get; set; }

        public bool HardStopUserLimit { get; set; }

        public List<LicenseConnectorInfo> LicenseConnectorInfos { get; set; }

        public List<LicenseAppInfo> LicenseAppsInfos { get; set; }

        public bool AllowWebClient { get; set; }

        public bool AllowWindowsCeClient { get; set; }

        public bool AllowPortal { get; set; }

        public bool AllowAndroidClient { get; set; }

        public bool AllowIosClient { get; set; }

        public bool AllowUniversalWindowsClient { get; set; }

        public bool AllowOffline { get; set; }

        public bool AllowBranding { get; set; }

        /// <summary>
        /// Passes this instance and the stored object to the archive mapping extension, which
        /// builds the current form from an older version.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            return Archive._SerializationExtension.FlowServerUsageRightsSerializationExtension.MapFromPreviousVersion(this, jObject);
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseAppInfo : BcObject
    {
        public LicenseAppInfo()
        {
            Version = 1;
        }

        public string AppName { get; set; }

        public System.Guid AppId { get; set; }

        public int NumberOfAppUsers { get; set; }
    }
}
