using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    /// <summary>
    /// Sends the current signed licence and usage files so the home service can issue an updated
    /// licence.
    /// </summary>
    public class FlowHomeGenerateLicenseRequest : FlowHomeRequest
    {
        public FlowHomeGenerateLicenseRequest()
        {
            Version = 1;
        }

        /// <summary>
        /// The signed serialized LicenseCertificateFile. Decrypted and deserialized in the Flow Home.
        /// </summary>
        public string LicenseFileSignedData { get; set; }

        /// <summary>
        /// The signed serialized UsageStateFile. Decrypted and deserialized in the Flow Home.
        /// </summary>
        public string UsageFileSignedData { get; set; }

        /// <summary>
        /// Server time used when calculating expiration date.
        /// </summary>
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// Version of currently running Flow.
        /// </summary>
        public string FlowVersion { get; set; }

        /// <summary>
        /// Indicates whether the call to get license is part of a periodic service call by flow. If so, flow can be a bit more temperamental, for example, repetitively trying to fix a corrupt state file.
        /// </summary>
        public bool? IsAutoUpdate { get; set; }

        /// <summary>
        /// Address of the server running Flow.
        /// </summary>
        public string FlowServerPath { get; set; }
    }
}
