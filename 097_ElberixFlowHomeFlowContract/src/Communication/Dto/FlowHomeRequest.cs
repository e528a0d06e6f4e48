/*
 * Abstract base of the request messages, adding a string-to-int ResponseMapping that each derived
 * request inherits.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto
{
    public abstract class FlowHomeRequest : BcObject
    {
        public Dictionary<string, int> ResponseMapping { get; set; }
    }
}
