/*
 * Empty response to updating an Office user license; only Version is set.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeUpdateOfficeUserLicenseResponse : BcObject
    {
        public FlowHomeUpdateOfficeUserLicenseResponse()
        {
            Version = 1;
        }
    }
}
