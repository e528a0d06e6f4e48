using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    /// <summary>
    /// Asks for more time on an existing demo licence.
    /// </summary>
    public class FlowHomeAskDemoLicenseExtensionRequest : FlowHomeRequest
    {
        public FlowHomeAskDemoLicenseExtensionRequest()
        {
            Version = 1;
        }

        /// <summary>
        /// This is the demo license key for which an extension is asked.
        /// </summary>
        public string DemoLicenseKey { get; set; }
    }
}
