/*
 * Builds a record value from a literal list of named fields. Evaluate first settles the expected
 * record type, then evaluates each field in a scope from CreateFieldScope so nested record
 * literals can take on their member type, fills in defaults for members left out, and converts the
 * dictionary through the adapter. The type check and the nil-comparison check run last, on the
 * finished value and dictionary. The node never translates, and its node search walks only the
 * field expressions, not the explicit type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class RecordLiteralNode : OperandNode
    {
        public RecordLiteralNode()
        {
            this.Fields = new List<Field>();
        }

        public bool IsExplicitlyTyped { get { return this.ExplicitTypeOrNull != null; } }

        /// <summary>
        /// When set, this expression is evaluated and converted with AsType; null means the type
        /// comes from the scope's expectation, if there is one.
        /// </summary>
        public OperandNode ExplicitTypeOrNull { get; set; }

        public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            IComplexContents typeDefinition = null;

            // An explicit type wins over scope.Expectation; it also replaces the scope with the
            // type's substitution scope, which is then the scope the field expressions are
            // evaluated in.
            if (this.IsExplicitlyTyped)
            {
                var typeValue = (await this.ExplicitTypeOrNull.Evaluate(scope, adapter)).AsType();
                scope = typeValue.CreateSubstitutionScope(scope);
                typeDefinition = typeValue.ComplexContents;
            }
            else if (scope.Expectation != null)
            {
                typeDefinition = scope.Expectation;
            }

            // Keys are the field names as written; with no type definition, the dictionary holds
            // only these fields.
            var dictionary = await this.Fields.ToDictionaryAsyncValue(f => f.Name, f => EvaluateField(f, typeDefinition, scope, adapter));

            // Defaults can only be added when a type is known, explicit or expected.
            if (typeDefinition != null)
            {
                await AddDefaultFields(dictionary, typeDefinition, scope, adapter);
            }

            var value = adapter.ConvertRecord(dictionary);
            if (typeDefinition != null)
            {
                // Only a WorkflowVariableValue is checked; any other value the adapter returns is
                // not compared with the type.
                ThrowIfTypeMismatch(value, typeDefinition);
            }

            // Runs after defaults are added, so a nil comparison value coming from a default fails
            // too.
            ThrowIfAnyNilComparisonValues(dictionary);

            return value;
        }

        private ValueTask<IValue> EvaluateField(Field field, IComplexContents parentTypeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return field.ExpressionNode.Evaluate(CreateFieldScope(field.Name, parentTypeContents, scope, adapter), adapter);
        }

        // Adds default fields as defined in the type definition, those that were not already set by
        // explict initialization.
        private static async Task AddDefaultFields(Dictionary<string, IValue> dictionary, IComplexContents typeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Example: with members a, b and c, a literal that sets a, and a default only for c, c
            // is added and b stays absent.
            var missingDefaultFields = typeContents.Members.Keys
                .Where(k => !dictionary.ContainsKey(k))
                .Where(typeContents.HasDefaultValue);
            foreach (var key in missingDefaultFields)
            {
                // Each default is evaluated in its own field scope, so a complex default sees its
                // member type as its expectation.
                dictionary[key] = await typeContents.GetDefaultValue(
                    key,
                    CreateFieldScope(
                        key,
                        typeContents,
                        scope,
                        adapter),
                    adapter);
            }
        }

        private void ThrowIfTypeMismatch(IValue value, IComplexContents typeDefinition)
        {
            if (value is WorkflowVariableValue &&
                !(value as WorkflowVariableValue).Variable.AsComplex().QuacksLike(typeDefinition))
            {
                throw new SyntaxException("The record doesn't match the type definition.");
            }
        }

        private void ThrowIfAnyNilComparisonValues(Dictionary<string, IValue> dictionary)
        {
            if (dictionary.Values.OfType<NilComparisonValue>().Any())
            {
                throw new SyntaxException("The nil keyword cannot be used in this context.");
            }
        }

        /// <summary>
        /// A member whose type is complex gives the field scope an expectation of that member's
        /// contents, read lazily through the lambda; any other field, or a missing parent type,
        /// gets a null expectation. This is how an untyped nested record literal gets the type it
        /// is checked against.
        /// </summary>
        internal static IExpressionScope CreateFieldScope(string fieldName, IComplexContents parentTypeOrNull, IExpressionScope outer, ILiteralAdapter adapter)
        {
            if (parentTypeOrNull != null &&
                parentTypeOrNull.Members.ContainsKey(fieldName) &&
                parentTypeOrNull.Members[fieldName].IsComplex())
            {
                return new FieldExpectationScope(outer, () => parentTypeOrNull.Members[fieldName].AsComplex().ComplexContents, adapter);
            }
            return new FieldExpectationScope(outer, null, adapter);
        }

        public class Field
        {
            public Field(String name, ExpressionNode expressionNode)
            {
                // Null and empty names both throw ArgumentNullException.
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");
                this.Name = name;
                this.ExpressionNode = expressionNode ?? throw new ArgumentNullException("expressionNode");
            }

            public string Name { get; private set; }
            public ExpressionNode ExpressionNode { get; private set; }
        }

        public List<Field> Fields { get; }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return this.Fields.SelectMany(f => f.ExpressionNode.FindAllNodes(context));
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(false);
        }

        public override string Description
        {
            get { return "record literal"; }
        }
    }
}
