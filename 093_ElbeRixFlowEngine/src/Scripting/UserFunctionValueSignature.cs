/*
 * Answers parameter questions for a user-declared function by reading its declaration node's
 * argument list. Every index is a position in that list. Parameter types are resolved in a local
 * type collection in which the function's generic names are registered as types, so parameters
 * typed by a generic name can be resolved.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Framework;
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class UserFunctionValueSignature : IFunctionSignature
    {
        private readonly FunctionDeclarationNode _node;

        public UserFunctionValueSignature(FunctionDeclarationNode node)
        {
            _node = node;
        }

        protected FunctionDeclarationNode Node => _node;

        public int ParameterCount => _node.Arguments.Count;

        /// <summary>
        /// Maps the argument's variable type: record becomes TypedRecord, table becomes TypedTable,
        /// simple becomes Simple. Any other type throws.
        /// </summary>
        public FunctionParameterKind GetParameterKind(int index)
        {
            switch (_node.Arguments[index].Type)
            {
                case WorkflowVariable.VariableType.Record:
                    return FunctionParameterKind.TypedRecord;
                case WorkflowVariable.VariableType.Table:
                    return FunctionParameterKind.TypedTable;
                case WorkflowVariable.VariableType.Simple:
                    return FunctionParameterKind.Simple;
                default:
                    throw new ProgrammerSanityException("Unsupported parameter kind.");
            }
        }

        public string GetParameterName(int index)
        {
            return _node.Arguments[index].Name;
        }

        public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            // Resolution goes through a fresh local type collection on each call, so nothing is
            // shared between lookups.
            return TypeDeclarationStatementNode.ResolveField(_node.Arguments[index], scope,
                CreateLocalTypeCollection(scope));
        }

        public string? GetParameterTypeNameOrNull(int index)
        {
            // Null when the argument does not refer to a named type.
            return _node.Arguments[index].ReferencedTypeOrNull;
        }

        private TypeCollection CreateLocalTypeCollection(IExpressionScope scope)
        {
            var result = new TypeCollection(scope);
            foreach (var genericName in _node.GenericArgumentNames)
            {
                // Each generic name is registered as a TypeComplexContents, so a parameter typed
                // by that name resolves.
                result.Add(genericName, new TypeComplexContents());
            }

            return result;
        }

        /// <summary>
        /// Every parameter of a user function is required, whatever the index.
        /// </summary>
        public bool IsRequired(int index)
        {
            return true;
        }
    }
}
