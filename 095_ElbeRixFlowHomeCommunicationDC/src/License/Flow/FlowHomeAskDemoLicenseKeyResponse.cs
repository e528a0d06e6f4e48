/*
 * Empty response to a demo license key request; only its Version is set.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public class FlowHomeAskDemoLicenseKeyResponse : BcObject
    {
        public FlowHomeAskDemoLicenseKeyResponse()
        {
            Version = 1;
        }
    }
}
