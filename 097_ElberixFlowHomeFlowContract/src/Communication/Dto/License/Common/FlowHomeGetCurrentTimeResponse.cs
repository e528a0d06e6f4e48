/*
 * Obsolete reply to the current time request. FlowHomeCurrentTime stays DateTime.MinValue if never
 * set, and the constructor sets Version 1.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Common
{
    [Obsolete("Not used anymore. Requires more investigation from which Flow version is not used or Application Insights logs must be checked and can be removed when not called anymore.")]
    public class FlowHomeGetCurrentTimeResponse : BcObject
    {
        public FlowHomeGetCurrentTimeResponse()
        {
            Version = 1;
        }

        public DateTime FlowHomeCurrentTime { get; set; }
    }
}
