/*
 * Models the operand nodes of a scripted expression's syntax tree: string, record, tuple and table
 * literals, symbols, and parenthesized sub-expressions. Each node evaluates to an IValue against
 * an IExpressionScope, using an ILiteralAdapter to build literal values. A node can be translated
 * through an IExpressionTranslator when its CanTranslate allows it. Nested expression nodes are
 * reached through FindAllNodes, which also feeds AllSymbols. CanReduce test-evaluates a node under
 * a counting scope to decide whether it can be folded. Reduce then evaluates the node and turns
 * the value back into a node through an IReverseLiteralAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    abstract class OperandNode : SyntaxTreeNode, ICanBeEvaluated
    {
        public abstract IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter);

        public abstract string Description { get; }

        public abstract bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

        /// <summary>
        /// Default for leaf nodes, which yields no nested nodes. The overrides return nodes from
        /// their sub-expressions, never the node itself.
        /// </summary>
        public virtual IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }

        /// <summary>
        /// Combines the descendants found for the given context with this node, wrapped in a
        /// ContextualizedNode that has no explicit context.
        /// </summary>
        public IEnumerable<ContextualizedNode> FindAllNodesAndSelf(ExpressionContext context)
        {
            return FindAllNodes(context).And(new ContextualizedNode(this));
        }

        public bool CanReduce<T>(IExpressionScope scope, IExpressionTranslator<T> translator)
        {
            // A runtime scope is wrapped so that the test evaluation runs against a design-time
            // view of it. A design-time scope is used as given.
            scope = scope.IsRuntime ? (IExpressionScope) new RuntimeToDesigntimeScope(scope) : scope;
            
            // The expectation is a record named "_" whose members come from the translator's scope
            // type. It sits over an empty variable space, so it holds no values of its own.
            var expectation = new RecordVariable("_", translator.ExpressionScopeType.ComplexContents);
            IExpressionScope expectationScope = new RecordVariableScope(expectation, new WorkflowVariableScope(EmptyVariableSpace.Instance));

            // Layers the expectation scope with the caller's scope and counts the resolves made
            // while the node is evaluated.
            CountingExpressionScope testScope = new CountingExpressionScope(expectationScope, scope);
            try
            {
                IValue testResult = Evaluate(testScope, new WorkflowVariableLiteralAdapter());
                // The node is reducible only when no resolves were counted and the result is
                // defined. For example, a string literal never touches the scope, so it passes as
                // long as its value is defined.
                return testScope.NumberOfResolves == 0 && !testResult.IsUndefined();
            }
            catch
            {
                // Any exception during the test evaluation means the node cannot be reduced. One
                // example is VariableNotResolvedException for an unknown symbol.
                return false;
            }
        }

        public OperandNode Reduce(IExpressionScope scope, ILiteralAdapter adapter, IReverseLiteralAdapter reverseAdapter)
        {
            // Evaluates against the real scope, then has the reverse adapter build a replacement
            // node from the value, with this node passed along as the source.
            var value = Evaluate(scope, adapter);
            return reverseAdapter.CreateNode(value, this);
        }

        public virtual T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // Default for nodes that cannot translate. The message quotes Description, for example
            // 'record literal' for a RecordLiteralNode, which does not override this.
            throw new ExpressionTranslatorException("'" + Description + "'");
        }

        public IEnumerable<string> AllSymbols
        {
            get
            {
                // Searches only the nodes that FindAllNodes returns for a context rooted here,
                // which excludes this node itself. Names keep their enumeration order, and repeats
                // are kept.
                return FindAllNodes(new ExpressionContext(this))
                    .Select(n => n.Node)
                    .OfType<SymbolNode>()
                    .Select(n => n.SymbolName);
            }
        }

        /// <summary>
        /// Returns false here, and no node in this file overrides it.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Wraps an ExpressionNode, which must be assigned before any call. Evaluation, node search and
    /// translatability all forward to it. Translation additionally wraps the inner result through
    /// translator.Parenthesized.
    /// </summary>
    class ParanthesizedExpressionNode : OperandNode
    {
        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return ExpressionNode.Evaluate(scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ExpressionNode.FindAllNodes(context);
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.Parenthesized(ExpressionNode.Translate(translator, scope));
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return ExpressionNode.CanTranslate(translator, scope);
        }

        public override string Description
        {
            get
            {
                return "parenthesized expression";
            }
        }
    }

    class RecordLiteralNode : OperandNode
    {
        public RecordLiteralNode()
        {
            Fields = new List<Field>();
        }

        public bool IsExplicitlyTyped
        {
            get
            {
                return ExplicitTypeOrNull != null;
            }
        }

        /// <summary>
        /// Optionally specifies an explicit type to be used as field expectation rather than the lexical context's expectation.
        /// If null, then not explicitly typed.
        /// </summary>
        public OperandNode ExplicitTypeOrNull { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            IComplexContents typeDefinition = null;

            // Chooses the type definition for the fields. An explicit type comes first; it is
            // evaluated, and the scope is replaced by its substitution scope. Otherwise the
            // scope's expectation is used, and if there is none, the fields have no type.
            if (IsExplicitlyTyped)
            {
                var explicitType = ExplicitTypeOrNull.Evaluate(scope, adapter).AsType();
                scope = explicitType.CreateSubstitutionScope(scope);
                typeDefinition = explicitType.ComplexContents;
            }
            else if (scope.Expectation != null)
            {
                typeDefinition = scope.Expectation;
            }

            // Each field is evaluated under a scope that carries that field's expected type.
            // ToDictionary throws if two fields share a name.
            var fieldDictionary = Fields.ToDictionary(f => f.Name, f => EvaluateField(f, typeDefinition, scope, adapter));
            if (typeDefinition != null)
            {
                // Members the literal omits are filled from the type's defaults. For example, with
                // members a and b where only b has a default, { a: 1 } yields both a and b. A
                // member with no default stays absent and is left to the type check.
                AddDefaultFields(fieldDictionary, typeDefinition, scope, adapter);
            }

            var record = adapter.ConvertRecord(fieldDictionary);

            // Only a record that comes back as a WorkflowVariableValue is compared against the
            // type. Results of other value types are not checked.
            if (typeDefinition != null)
            {
                ThrowIfTypeMismatch(record, typeDefinition);
            }

            // The nil symbol evaluates to a NilComparisonValue. Any such field value, whether
            // given or filled in as a default, is rejected here after the record was converted.
            ThrowIfAnyNilComparisonValues(fieldDictionary);

            return record;
        }

        private IValue EvaluateField(Field field, IComplexContents parentTypeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            var fieldScope = CreateFieldScope(field.Name, parentTypeContents, scope, adapter);
            return field.ExpressionNode.Evaluate(fieldScope, adapter);
        }

        private static void AddDefaultFields(Dictionary<string, IValue> dictionary, IComplexContents typeContents, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Adds only members that are missing from the dictionary and have a default, so
            // explicit fields are never overwritten. Each default is evaluated under its own field
            // scope.
            foreach (var memberName in typeContents.Members.Keys.Where(k => !dictionary.ContainsKey(k)).Where(typeContents.HasDefaultValue))
            {
                dictionary[memberName] = typeContents.GetDefaultValue(memberName, CreateFieldScope(memberName, typeContents, scope, adapter), adapter);
            }
        }

        private void ThrowIfTypeMismatch(IValue value, IComplexContents typeDefinition)
        {
            if (value is WorkflowVariableValue && !(value as WorkflowVariableValue).Variable.AsComplex().QuacksLike(typeDefinition))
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

        internal static IExpressionScope CreateFieldScope(string fieldName, IComplexContents parentTypeOrNull, IExpressionScope outer, ILiteralAdapter adapter)
        {
            // A field gets the member's complex contents as its expectation only when the parent
            // type exists, declares the field, and that member is complex. Otherwise the
            // expectation is null. The lookup sits in a lambda, so it runs only when the scope
            // asks for it.
            if (parentTypeOrNull != null && parentTypeOrNull.Members.ContainsKey(fieldName) &&
                parentTypeOrNull.Members[fieldName].IsComplex())
            {
                return new FieldExpectationScope(outer, () => parentTypeOrNull.Members[fieldName].AsComplex().ComplexContents, adapter);                
            }
            else
            {
                return new FieldExpectationScope(outer, null, adapter);
            }
        }

        public List<Field> Fields { get; private set; }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Fields.SelectMany(f => f.ExpressionNode.FindAllNodes(context));
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description
        {
            get
            {
                return "record literal";
            }
        }

        /// <summary>
        /// The name must be non-null and non-empty, and an empty name also raises
        /// ArgumentNullException. The expression must be non-null.
        /// </summary>
        public class Field
        {
            public Field(string name, ExpressionNode expressionNode)
            {
                if (String.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }

                if (expressionNode == null)
                {
                    throw new ArgumentNullException("expressionNode");
                }

                Name = name;
                ExpressionNode = expressionNode;
            }

            public string Name { get; private set; }
            public ExpressionNode ExpressionNode { get; private set; }
        }
    }

    /// <summary>
    /// Accepts any non-null string, including an empty one. It always reports itself as
    /// translatable and translates through translator.String.
    /// </summary>
    class StringLiteralNode : OperandNode
    {
        readonly string value;

        public StringLiteralNode(string literal)
        {
            if (literal == null) 
                throw new ArgumentNullException("literal");

            value = literal;
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.String(value);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return true;
        }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return adapter.ConvertString(value);
        }

        public override string Description
        {
            get
            {
                return "string literal";
            }
        }
    }

    public abstract class SyntaxTreeNode
    {
        protected SyntaxTreeNode()
        {
        }
    }

    /// <summary>
    /// Evaluates to an empty table that has only the listed field names. It has no nested nodes and
    /// is never translatable.
    /// </summary>
    class TableNode : OperandNode
    {
        public TableNode()
        {
            FieldNames = new List<string>();
        }

        public List<String> FieldNames { get; set; } 

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return adapter.ConvertEmptyTable(FieldNames);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description
        {
            get
            {
                return "table declaration";
            }
        }
    }

    class TupleLiteralNode : OperandNode
    {
        public TupleLiteralNode()
        {
            Members = new List<ExpressionNode>();
        }

        public List<ExpressionNode> Members { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Select is deferred, so members are evaluated only while ConvertTuple enumerates the
            // sequence, and again on any further enumeration.
            return adapter.ConvertTuple(Members.Select(m => m.Evaluate(scope, adapter)));
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Members.SelectMany(m => m.FindAllNodes(context));
        }

        public override string Description
        {
            get
            {
                return "tuple literal";
            }
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }
    }

    class SymbolNode : OperandNode
    {
        public string SymbolName { get; private set; }

        public SymbolNode(string variableName)
        {
            SymbolName = variableName;
        }

        /// <summary>
        /// Checks the same sources in the same order that EvaluateSymbol resolves from. A true
        /// result therefore means EvaluateSymbol will not reach its VariableNotResolvedException
        /// branch.
        /// </summary>
        internal static bool CanEvaluate(string symbol, IExpressionScope scope)
        {
            return
                scope.HasVariable(symbol) ||
                scope.CreateFunctionLibrary().HasFunction(symbol) ||
                symbol == "nil" ||
                symbol == "true" ||
                symbol == "false";
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // A symbol translates only if it names a member of the translator's scope type.
            // Function names and true, false and nil do not translate unless such a member exists.
            return translator.ExpressionScopeType.ComplexContents.Members.ContainsKey(SymbolName);
        }

        internal static IValue EvaluateSymbol(string symbol, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Variables win over functions, and functions win over the keywords. So a variable
            // named true shadows the boolean literal.
            if (scope.HasVariable(symbol))
            {
                return scope.ResolveVariable(symbol);
            }
            else
            {
                IFunctionLibrary functionLibrary = scope.CreateFunctionLibrary();
                if (functionLibrary.HasFunction(symbol))
                {
                    return functionLibrary.GetFunctionValue(symbol);
                }
                else if (symbol == "nil")
                {
                    // nil becomes a new NilComparisonValue bound to the adapter, rather than one
                    // of the adapter's constant values.
                    return new NilComparisonValue(adapter);
                }
                else if (symbol == "true")
                {
                    return adapter.TrueValue;
                }
                else if (symbol == "false")
                {
                    return adapter.FalseValue;
                }
                else
                {
                    throw new VariableNotResolvedException(symbol);
                }
            }
        }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return EvaluateSymbol(SymbolName, scope, adapter);
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.Symbol(SymbolName);
        }

        public override string Description
        {
            get
            {
                return "symbol";
            }
        }

        public override string ToString()
        {
            return "SymbolNode: " + SymbolName;
        }
    }
}
