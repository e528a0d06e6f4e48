/*
 * Empty request for the current time. It carries the Obsolete attribute, so any code that still
 * uses it gets a build warning, and it sets Version 1.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Common
{
    [Obsolete("Not used anymore. Requires more investigation from which Flow version is not used or Application Insights logs must be checked and can be removed when not called anymore.")]
    public class FlowHomeGetCurrentTimeRequest : FlowHomeRequest
    {
        public FlowHomeGetCurrentTimeRequest()
        {
            Version = 1;
        }
    }
}
