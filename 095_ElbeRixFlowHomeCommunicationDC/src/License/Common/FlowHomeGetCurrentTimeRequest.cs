/*
 * Version 1 request for the current time, with no fields. The type is marked Obsolete, so every
 * reference to it raises a warning at build time.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Common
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
