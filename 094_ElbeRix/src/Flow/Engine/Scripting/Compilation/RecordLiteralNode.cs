/*
 * Builds a record value from a literal of named field expressions. Evaluate takes a type
 * definition from an explicit type or from the scope's expectation, and evaluates each field in a
 * scope that expects that field's nested contents. It then fills omitted fields that have defaults
 * and converts the dictionary through the literal adapter. Finally it checks the result against
 * the type and rejects nil comparison values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class RecordLiteralNode : OperandNode
    {
        public RecordLiteralNode()
        {
            Fields = new List<Field>();
        }


        public bool IsExplicitlyTyped { get { return ExplicitTypeOrNull != null; } }
        public OperandNode ExplicitTypeOrNull { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            IComplexContents typeDefinition = null;

            if (IsExplicitlyTyped) 
            {
                var type = ExplicitTypeOrNull.Evaluate(scope, adapter).AsType();
                // Field expressions and defaults are evaluated in the scope that the type returns,
                // not in the caller's scope.
                scope = type.CreateSubstitutionScope(scope);
                typeDefinition = type.ComplexContents;
            }
            else if (scope.Expectation != null) typeDefinition = scope.Expectation;

            // ToDictionary throws on a repeated key, so a literal that names the same field twice
            // fails here.
            var values = Fields.ToDictionary(f => f.Name, f => EvaluateField(f, typeDefinition, scope, adapter));

            // For example, with type members a and b where only b has a default, a literal giving
            // just a gets b from its default, evaluated in b's own field scope.
            if (typeDefinition != null) AddDefaultFields(values, typeDefinition, scope, adapter);

            var result = adapter.ConvertRecord(values);

            // Only adapter results that are workflow variable values are compared structurally;
            // other results skip the check.
            if (typeDefinition != null) ThrowIfTypeMismatch(result, typeDefinition);
            // This check runs on the full dictionary, defaults included, and after the type check,
            // so a mismatch is reported first.
            ThrowIfAnyNilComparisonValues(values);
            
            return result;
        }

        private IValue EvaluateField(Field field, IComplexContents parentTypeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return field.ExpressionNode.Evaluate(CreateFieldScope(field.Name, parentTypeContents, scope, adapter), adapter);
        }

        private static void AddDefaultFields(Dictionary<string, IValue> dictionary, IComplexContents typeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Members without a default are left out of the dictionary.
            var missing = typeContents.Members.Keys.Where(k => !dictionary.ContainsKey(k)).Where(k => typeContents.HasDefaultValue(k));

            foreach (var k in missing)
                dictionary[k] = typeContents.GetDefaultValue(k, CreateFieldScope(k, typeContents, scope, adapter), adapter);
        }

        private void ThrowIfTypeMismatch(IValue value, IComplexContents typeDefinition)
        {
            if (value is WorkflowVariableValue)
            {
                if (!(value as WorkflowVariableValue).Variable.AsComplex().QuacksLike(typeDefinition))
                    throw new SyntaxException("The record doesn't match the type definition.");
            }
        }

        private void ThrowIfAnyNilComparisonValues(Dictionary<string,IValue> dictionary)
        {
            if (dictionary.Values.OfType<NilComparisonValue>().Any())
                throw new SyntaxException("The nil keyword cannot be used in this context.");
        }


        internal static IExpressionScope CreateFieldScope(string fieldName, IComplexContents parentTypeOrNull, IExpressionScope outer, ILiteralAdapter adapter)
        {
            // A field gets a nested expectation only when the parent type declares it as complex;
            // unknown or simple fields get a null expectation, as does a literal with no type.
            if (parentTypeOrNull != null 
                && parentTypeOrNull.Members.ContainsKey(fieldName)
                    && parentTypeOrNull.Members[fieldName].IsComplex())
                return new FieldExpectationScope(outer, () => parentTypeOrNull.Members[fieldName].AsComplex().ComplexContents, adapter);
            
            return new FieldExpectationScope(outer, null, adapter);
        }

        public List<Field> Fields { get; private set; }

        public class Field
        {
            public Field(string name, ExpressionNode expressionNode)
            {
                // An empty name throws ArgumentNullException, just as a null one does.
                if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
                if (expressionNode == null) throw new ArgumentNullException("expressionNode");

                Name = name;
                ExpressionNode = expressionNode;
            }

            public string Name { get; private set; }
            public ExpressionNode ExpressionNode { get; private set; }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Node search covers the field expressions only; the explicit type operand isn't
            // searched.
            return Fields.SelectMany(f => f.ExpressionNode.FindAllNodes(context));
        }


        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description
        {
            get { return "record literal"; }
        }
    }
}
