/*
 * Holds a script step's script text and target variable name as packed strings, on the
 * single-connection step layer. The machine step carries a TargetVariableName of the same type.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedScriptStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString Script
        {
            get
            {
                return this.script;
            }
            set
            {
                this.script = value;
            }
        }
        public PackedString TargetVariableName
        {
            get
            {
                return this.targetVariableName;
            }
            set
            {
                this.targetVariableName = value;
            }
        }
        private PackedString script;
        private PackedString targetVariableName;
    }
}
