/*
 * Packed variable mapping: the name, type and mapping expression stored as text, plus a Childs
 * list, on the non-generic container base.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedVariableMappingTemplate : ElbeRix.Framework.Serialization.PackingContainer
    {
        public ElbeRix.Framework.Serialization.PackedString VariableName { get; set; }
        public ElbeRix.Framework.Serialization.PackedString VariableType { get; set; }
        public ElbeRix.Framework.Serialization.PackedString MappingExpression { get; set; }
        public ElbeRix.Framework.Serialization.PackedList Childs { get; set; }
    }
}
