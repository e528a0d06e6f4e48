/*
 * Each input item template in these files uses this packed template as its type argument; it adds
 * an output variable name string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedInputInteractionItemTemplate : PackingContainer<PackedInteractionItemTemplate>
    {
        private PackedString outputVariableName;

        public PackedString OutputVariableName
        {
            get => outputVariableName;
            set => outputVariableName = value;
        }
    }
}
