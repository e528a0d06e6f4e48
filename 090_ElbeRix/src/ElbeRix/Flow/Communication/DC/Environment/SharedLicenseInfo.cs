/*
 * Reports license details: whether a license exists, its type and expiry text, machine and domain
 * identifiers, the license key, and usage rights and usage state held as serialized strings.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseInfo
    {
        public Boolean LicenseExists { get; set; }
        public String LicenseType { get; set; }
        public String ExpirationDateInfo { get; set; }
        public String DomainName { get; set; }
        public String MachineName { get; set; }
        public String MotherBoardId { get; set; }
        public String FlowServerUsageRightsSerialized { get; set; }
        public String FlowServerUsageStateSerialized { get; set; }
        public String AzureId { get; set; }
        public String LicenseKey { get; set; }
    }
}
