/*
 * Empty abstract base class. The generic license containers require their TUsageRights to derive
 * from it.
 */
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   public abstract class UsageRights : BcObject
   {
   }
}
