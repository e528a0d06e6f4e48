/*
 * Holds the parsed fields of a type definition. Each field has a name and a variable type, and may
 * also carry a referenced type name, a nested definition or a default-value expression. Turning a
 * field into a workflow variable is delegated to TypeDeclarationStatementNode.ResolveField, using
 * the caller's scope and type space.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class TypeDefinitionNode : SyntaxTreeNode
    {
        public TypeDefinitionNode()
        {
            Fields = new List<Field>();
        }

        public List<Field> Fields { get; private set; }

        public class Field
        {
            /// <summary>
            /// Only code in this assembly can create fields. The arguments are stored exactly as
            /// given, with no null checks, so each property ending in OrNull may hold null.
            /// </summary>
            internal Field(string name, WorkflowVariable.VariableType type,
                string referencedTypeOrNull, TypeDefinitionNode subTypeDefinition, ExpressionNode defaultValueOrNull)
            {
                Name = name;
                Type = type;
                DefaultValueExpressionOrNull = defaultValueOrNull;
                ReferencedTypeOrNull = referencedTypeOrNull;
                SubTypeDefinitionOrNull = subTypeDefinition;
            }

            public string Name { get; private set; }
            public string ReferencedTypeOrNull { get; private set; }
            public WorkflowVariable.VariableType Type { get; private set; }
            internal ExpressionNode DefaultValueExpressionOrNull { get; private set; }
            public TypeDefinitionNode SubTypeDefinitionOrNull { get; private set; }

            public WorkflowVariable ToVariable(IExpressionScope scope, ITypeSpace typeSpace)
            {
                return TypeDeclarationStatementNode.ResolveField(this, scope, typeSpace);
            }
        }
    }
}
