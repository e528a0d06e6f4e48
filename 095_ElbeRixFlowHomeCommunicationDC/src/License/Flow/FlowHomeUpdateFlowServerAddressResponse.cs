/*
 * Empty response, marked obsolete, to the server address update request; only Version is set.
 */
using System;

using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    [Obsolete("Not used from Flow 6.14.")]
    public class FlowHomeUpdateFlowServerAddressResponse : BcObject
    {
        public FlowHomeUpdateFlowServerAddressResponse()
        {
            Version = 1;
        }
    }
}
