/*
 * Version 1 response that carries one DateTime for the current time. Like its request, it is
 * marked Obsolete, so every reference to it raises a build warning.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Common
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
