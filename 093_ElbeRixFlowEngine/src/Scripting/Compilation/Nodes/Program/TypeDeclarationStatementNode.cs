/*
 * Declares a record type from a parsed type definition. `Evaluate` resolves `Structure` into a
 * `RecordVariable` inside a new `TypeCollection` built over the scope, wraps the variable's
 * contents in a `TypeValue` together with the generic argument names, and then registers the
 * variable in that collection. `ResolveLevel` and `ResolveField` recurse through the definition,
 * and `ResolveLevel` makes a table or a record depending on the `multiplied` flag. Fields that
 * name another type get contents derived through the type space, and inline sub-definitions are
 * resolved as a further level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using VariableType = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    public class TypeDeclarationStatementNode : StatementNode
    {
        public TypeDeclarationStatementNode()
        {
            GenericArgumentNames = new List<string>();
        }

        public string TypeName { get; set; }

        public List<string> GenericArgumentNames { get; set; }

        /// <summary>
        /// A type declaration yields no values, so it contributes no return expressions.
        /// </summary>
        public override IEnumerable<ExpressionNode> AllReturnExpressions => Enumerable.Empty<ExpressionNode>();

        public TypeDefinitionNode Structure { get; set; }

        public TypeValue Evaluate(IExpressionScope scope)
        {
            TypeCollection newTypeSpace = new TypeCollection(scope);
            // The top level of a declaration is never multiplied, so it always resolves to a
            // record.
            RecordVariable variable = ResolveLevel(Structure, false, scope, TypeName, newTypeSpace).AsRecord();
            TypeValue result = new TypeValue(TypeName, variable.ComplexContents, GenericArgumentNames);
            // `newTypeSpace` is the space handed to every `DerivedComplexContents` created during
            // resolution, and adding the variable makes the declared type available through it.
            newTypeSpace.Add(variable);
            return result;
        }

        internal static ComplexVariable ResolveLevel(TypeDefinitionNode node, bool multiplied, IExpressionScope scope, string name, ITypeSpace typeSpace)
        {
            TypeComplexContents complexContents = new TypeComplexContents();

            foreach (TypeDefinitionNode.Field field in node.Fields)
            {
                WorkflowVariable complexField = ResolveField(field, scope, typeSpace);
                // Each resolved field is cloned under the field's own name and stored with its
                // default value expression, which may be null.
                complexContents.Add(complexField.CloneAndRename(field.Name), field.DefaultValueExpressionOrNull);
            }

            // Example: an inline sub-definition on a Table field arrives with `multiplied` set and
            // becomes a `TableVariable` named after that field.
            if (multiplied)
            {
                return new TableVariable(name, complexContents);
            }
            else
            {
                return new RecordVariable(name, complexContents);
            }
        }

        internal static WorkflowVariable ResolveField(TypeDefinitionNode.Field field, IExpressionScope scope, ITypeSpace typeSpace)
        {
            // Simple is tested first, so a simple field ignores any referenced type or
            // sub-definition it carries.
            if (field.Type == VariableType.Simple)
            {
                return new SimpleVariable(field.Name);
            }
            else if (field.ReferencedTypeOrNull != null)
            {
                // A referenced type takes precedence over an inline sub-definition, and its
                // contents are derived from `typeSpace` by the referenced name.
                DerivedComplexContents complexContents = new DerivedComplexContents(typeSpace, field.ReferencedTypeOrNull);
                if (field.Type == VariableType.Table)
                {
                    return new TableVariable(field.Name, complexContents);
                }
                else
                {
                    return new RecordVariable(field.Name, complexContents);
                }
            }
            else if (field.SubTypeDefinitionOrNull != null)
            {
                return ResolveLevel(field.SubTypeDefinitionOrNull, field.Type == VariableType.Table, scope, field.Name, typeSpace);
            }
            else
            {
                // A non-simple field with neither a referenced type nor a sub-definition cannot be
                // resolved.
                throw new ProgrammerSanityException("Failed to resolve type structure.");
            }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Yields nothing, so node searches never descend into type declarations.
            yield break;
        }
    }
}
