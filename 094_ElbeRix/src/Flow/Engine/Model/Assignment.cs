/*
 * Pairs a variable name with a template expression and converts the pair to and from a packed
 * form. The public constructor rejects a null or empty name and a null expression. The unpacking
 * constructor assigns the packed values without those checks.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class Assignment : ICanBePacked
    {
        string variableName;
        TemplateString expression;

        public Assignment(string variableName, TemplateString expression)
        {
            Arg.ThrowIfNullOrEmpty(variableName, "variableName");
            Arg.ThrowIfNull(expression, "expression");

            VariableName = variableName;
            Expression = expression;
        }

        public string VariableName
        {
            get => variableName;
            private set => variableName = value;
        }

        public TemplateString Expression
        {
            get => expression;
            private set => expression = value;
        }

        /// <summary>
        /// The name is copied as plain text. The expression goes through the packer, so its own
        /// packed form is nested inside.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedAssignment
            {
                VariableName = this.VariableName,
                Expression = Packer.Pack(Expression, packingContext)
            };
        }

        public Assignment(PackedAssignment packed, PackingContext packingContext)
        {
            VariableName = packed.VariableName;
            Expression = Unpacker.Unpack<TemplateString>(packed.Expression, packingContext);
        }
    }
}
