/*
 * Empty response to removing an Office user license; only Version is set.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeRemoveOfficeUserLicenseResponse : BcObject
    {
        public FlowHomeRemoveOfficeUserLicenseResponse()
        {
            Version = 1;
        }
    }
}
