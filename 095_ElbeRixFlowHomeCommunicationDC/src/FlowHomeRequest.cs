/*
 * Base for request messages, each carrying an optional string-to-int ResponseMapping dictionary.
 */
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC
{
    public abstract class FlowHomeRequest : BcObject
    {
        public Dictionary<string, int> ResponseMapping {get; set; }
    }
}
