/*
 * Pairs a target variable name with a template expression and converts that pair to and from its
 * packed form.
 */
using System;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class Assignment : ICanBePacked, ITypeConvertable
    {
        #region Construction

        /// <summary>
        /// The name must be non-empty and the expression non-null; either failure throws, so no
        /// Assignment is created with a missing part.
        /// </summary>
        public Assignment(string variableName, TemplateString expression)
        {
            Arg.ThrowIfNullOrEmpty(variableName, "variableName");
            VariableName = variableName;
            Expression = expression ?? throw new ArgumentNullException("expression");
        }
        
        #endregion

        #region Properties

        public string VariableName { get; private set; }

        public TemplateString Expression { get; private set; }
        
        #endregion
        
        #region Packing
        
        public PackingContainer Pack(PackingContext packingContext) => new PackedAssignment
        {
            VariableName = VariableName,
            Expression = Packer.Pack(Expression, packingContext)
        };

        /// <summary>
        /// Copies the packed name as it is and unpacks the expression; unlike the public
        /// constructor, this path runs no argument checks.
        /// </summary>
        public Assignment(PackedAssignment packed, PackingContext packingContext)
        {
            VariableName = packed.VariableName;
            Expression = Unpacker.Unpack<TemplateString>(packed.Expression, packingContext);
        }
        
        #endregion
    }
}
