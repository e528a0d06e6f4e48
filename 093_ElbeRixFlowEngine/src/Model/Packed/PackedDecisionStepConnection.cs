/*
 * One packed decision connection, pairing a target string with a rule string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedDecisionStepConnection : PackingContainer
    {
        public PackedString Target { get; set; }
        public PackedString Rule { get; set; }
    }
}
