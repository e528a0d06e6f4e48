/*
 * Describes a user-declared function's parameters by reading them from its
 * FunctionDeclarationNode: their count, kind, name, referenced type name and resolved type
 * definition. To resolve a type, it builds a local type collection over the calling scope and adds
 * each generic argument name as a type with new TypeComplexContents, so parameters typed by a
 * generic argument can resolve. IsRequired reports every parameter as required, whatever its
 * index.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Framework;
namespace ElbeRix.Flow.Engine.Scripting
{
    internal class UserFunctionValueSignature : IFunctionSignature
    {
        private readonly FunctionDeclarationNode _node;

        public UserFunctionValueSignature(FunctionDeclarationNode node)
        {
            _node = node;
        }

        protected FunctionDeclarationNode Node { get { return _node; } }

        public int ParameterCount { get { return _node.Arguments.Count; } }

        public FunctionParameterKind GetParameterKind(int index)
        {
            // Only the record, table and simple variable types map to a parameter kind, and any
            // other type throws ProgrammerSanityException.
            switch (_node.Arguments[index].Type)
            {
                case WorkflowVariable.VariableType.Record:
                    return FunctionParameterKind.TypedRecord;
                case WorkflowVariable.VariableType.Table:
                    return FunctionParameterKind.TypedTable;
                case WorkflowVariable.VariableType.Simple:
                    return FunctionParameterKind.Simple;
            }
            throw new ProgrammerSanityException("Unsupported parameter kind.");
        }

        public string GetParameterName(int index)
        {
            return _node.Arguments[index].Name;
        }

        public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            var field = _node.Arguments[index];
            // A fresh local collection is built on every call, so the generic names resolve here
            // even when the outer scope has no type by that name.
            return TypeDeclarationStatementNode.ResolveField(field, scope, CreateLocalTypeCollection(scope));
        }

        public string GetParameterTypeNameOrNull(int index)
        {
            return _node.Arguments[index].ReferencedTypeOrNull;
        }

        private TypeCollection CreateLocalTypeCollection(IExpressionScope scope)
        {
            var types = new TypeCollection(scope);
            foreach (var name in _node.GenericArgumentNames)
                types.Add(name, new TypeComplexContents());
            return types;
        }

        public bool IsRequired(int index) { return true; }
    }
}
