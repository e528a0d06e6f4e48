/*
 * Turns a declared type's field tree into a type value. Evaluate resolves the top-level structure
 * as a record through ResolveLevel, which walks each field with ResolveField. Simple fields become
 * simple variables, references point into a shared type space, and nested definitions recurse back
 * into ResolveLevel as records or tables. The resolved record is then added to a type collection
 * built on the evaluation scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class TypeDeclarationStatementNode : StatementNode
    {
        public TypeDeclarationStatementNode()
        {
            GenericArgumentNames = new List<string>();
        }

        public string TypeName { get; set; }
        public List<string> GenericArgumentNames { get; set; }

        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            get { return Enumerable.Empty<ExpressionNode>(); }
        }
        public TypeDefinitionNode Structure { get; set; }

        public TypeValue Evaluate(IExpressionScope scope)
        {
            var ts = new TypeCollection(scope);
            var type = ResolveLevel(Structure, false, scope, TypeName, ts).AsRecord();
            var val = new TypeValue(TypeName, type.ComplexContents, GenericArgumentNames);
            
            // The type is registered after the value is built, into the same collection that
            // reference fields resolved above were given as their type space.
            ts.Add(type);
            return val;
        }

        internal static ComplexVariable ResolveLevel(TypeDefinitionNode node, bool multiplied, IExpressionScope scope, string name, ITypeSpace typeSpace)
        {
            var cc = new TypeComplexContents();

            foreach (var field in node.Fields)
            {
                var var = ResolveField(field, scope, typeSpace);
                // Each field is stored under its declared name together with its default
                // expression, or null when it has none.
                cc.Add(var.CloneAndRename(field.Name), field.DefaultValueExpressionOrNull);
            }

            return multiplied
                ? (ComplexVariable)new TableVariable(name, cc)
                : new RecordVariable(name, cc);
        }


        internal static WorkflowVariable ResolveField(TypeDefinitionNode.Field field, IExpressionScope scope, ITypeSpace typeSpace)
        {
            if (field.Type == WorkflowVariable.VariableType.Simple)
                return new SimpleVariable(field.Name);

            if (field.ReferencedTypeOrNull != null)
            {
                // a reference
                var cc = new DerivedComplexContents(typeSpace, field.ReferencedTypeOrNull);
                if (field.Type == WorkflowVariable.VariableType.Table)
                    return new TableVariable(field.Name, cc);
                else
                    return new RecordVariable(field.Name, cc);
            }

            if (field.SubTypeDefinitionOrNull != null)
            {
                // a subtype
                return ResolveLevel(field.SubTypeDefinitionOrNull, field.Type == WorkflowVariable.VariableType.Table, scope, field.Name, typeSpace);
            }

            // Reached only when a non-simple field has neither a reference nor a sub-definition.
            throw new ProgrammerSanityException("Failed to resolve type structure.");
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // type declarations are no-op at runtime
            yield break;
        }
    }
}
