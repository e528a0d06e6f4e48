/*
 * Wraps one script expression's source text and compiles it lazily, once, into a cached node tree
 * that the evaluating, translating and symbol members share. At run time the tree is evaluated
 * against trinkets through TrinketExpressionScope and TrinketLiteralAdapter, giving a value, a
 * converted value, a truthiness flag or a translation. At design time Check evaluates the same
 * tree against WorkflowVariable values instead and caches the result variable and the variables it
 * resolved. The TryGet and Find members wrap compilation or Check in catch blocks, so callers get
 * null, false or an empty sequence instead of an exception.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Optimization;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class FlowScriptExpression
    {
        public string Code { get; private set; }

        /// <summary>
        /// Set only by a successful Check; once set, TryGetReturnVariableOrNull returns it whatever
        /// variable space it is given.
        /// </summary>
        private WorkflowVariable returnVariable = null;
        /// <summary>
        /// Filled by CompileIfNeeded on first use; evaluation, translation and symbol queries all
        /// read the tree from here.
        /// </summary>
        private CompiledExpression compiledExpression = null;

        /// <summary>
        /// Resolved variables from the last successful Check; while null,
        /// TryGetResolvedVariablesOrEmpty runs Check itself.
        /// </summary>
        private List<WorkflowVariable> resolvedVariables = null;

        private readonly FlowScriptContext context;

		/// <summary>
		/// Tokenizes the name with the latest language version and judges it by its first token
		/// only.
		/// </summary>
		public static bool IsReservedKeyword(string name)
		{
			return new Tokenizer(FlowScriptContext.LatestVersion).Tokenize(name, true).First().IsReservedTokenType;
		}

        /// <summary>
        /// Both arguments are required; nothing is parsed here, so a syntax error surfaces on first
        /// use.
        /// </summary>
        public FlowScriptExpression(string code, FlowScriptContext context)
        {
            Code = code ?? throw new ArgumentNullException(nameof(code));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public FlowScriptExpression(string code) : this(code, FlowScriptContext.None)
        {
        }

		public async ValueTask<Trinket> Evaluate(ITrinketSpace trinkets)
		{
			return (await EvaluateToTrinketValueObject(trinkets)).Trinket;
		}

		/// <summary>
		/// Evaluates to a trinket, then converts it to T with TrinketConvert.
		/// </summary>
		public async ValueTask<T> Evaluate<T>(ITrinketSpace trinkets) where T : Trinket
		{
			return await TrinketConvert.ConvertAsync<T>((await EvaluateToTrinketValueObject(trinkets)).Trinket);
		}

		/// <summary>
		/// Hands the compiled tree to the translator with a trinket scope instead of evaluating it.
		/// </summary>
		public ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, ITrinketSpace trinkets)
		{
			CompileIfNeeded();

			return compiledExpression.ExpressionNode.Translate(translator, new TrinketExpressionScope(trinkets));
		}

		/// <summary>
		/// An undefined result still throws rather than counting as false.
		/// </summary>
		public async ValueTask<bool> EvaluateTruthiness(ITrinketSpace trinkets)
		{
			return (await EvaluateToTrinketValueObject(trinkets)).IsTruthy;
		}

		/// <summary>
		/// Excluded from Json.NET serialization, so serializing the object does not compile the
		/// code.
		/// </summary>
		[JsonIgnore]
		public ICanBeEvaluated Evaluator 
		{
			get
			{
				CompileIfNeeded();

				return compiledExpression.ExpressionNode;
			}
		}

        /// <summary>
        /// Shared path for the Evaluate members: an UndefinedValue result, or any result that is
        /// not a TrinketValueObject, throws SyntaxException.
        /// </summary>
        private async ValueTask<TrinketValueObject> EvaluateToTrinketValueObject(ITrinketSpace trinkets)
        {
            var scope = new TrinketExpressionScope(trinkets);
            IValueAdapter<Trinket> adapter = TrinketLiteralAdapter.Instance;

            CompileIfNeeded();

			var result = await compiledExpression.Evaluate(scope, adapter);

            if (result is UndefinedValue)
                throw new SyntaxException("The result of the expression is undefined");

			if (!(result is TrinketValueObject))
				throw new SyntaxException("Unexpected return value");

            return (TrinketValueObject)result;
        }

        /// <summary>
        /// Leaves out names that the design-time function library knows, so a call to a library
        /// function does not count as a value symbol; a compile failure yields an empty sequence.
        /// </summary>
        public IEnumerable<string> FindAllValueSymbols()
        {
            try
            {
                CompileIfNeeded();

                var adapter = WorkflowVariableLiteralAdapter.Instance;
                var scope = new WorkflowVariableScope(WorkflowVariableCollection.Empty());
                var library = new DesigntimeFunctions(adapter, scope);

                return compiledExpression.FindAllSymbolNames()
                    .Where(n => !library.HasFunction(n));
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        public IEnumerable<string> FindAllValueSymbolsWithFunctions()
        {
            try
            {
                CompileIfNeeded();

                var adapter = WorkflowVariableLiteralAdapter.Instance;
                var scope = new WorkflowVariableScope(WorkflowVariableCollection.Empty());
                var library = new DesigntimeFunctions(adapter, scope);

                return compiledExpression.FindAllSymbolNames();
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Ignores Code entirely and asks SymbolNode whether the name resolves in a scope over the
        /// given variable space.
        /// </summary>
        public bool CanResolveVariable(string name, IVariableSpace variableSpace)
        {
            return SymbolNode.CanEvaluate(name, new WorkflowVariableScope(variableSpace, false));
        }

        /// <summary>
        /// Evaluates the tree with WorkflowVariableLiteralAdapter, so nodes yield WorkflowVariable
        /// values rather than trinkets. A non-null scopeVariable must be a resolvable Table
        /// variable, whose row scope then sits in front of the root scope. Undefined or tuple
        /// results throw; on success the result variable and resolved variables are stored.
        /// </summary>
        public async ValueTask Check(IVariableSpace variableSpace, VariableUsage scopeVariable)
        {
            var rootScope = new WorkflowVariableScope(variableSpace);
            IValueAdapter<WorkflowVariable> literalAdapter = WorkflowVariableLiteralAdapter.Instance;
            IDesigntimeExpressionScope memberScope = rootScope;

            CompileIfNeeded();

            if (scopeVariable != null)
            {
                if (scopeVariable.ExpectedType != WorkflowVariable.VariableType.Table)
                    throw new FlowScriptExpressionException("Only recordset scopes are supported.");

                if (!variableSpace.CanResolve(scopeVariable))
                    throw new FlowScriptExpressionException($"Cannot find record set variable '{scopeVariable}'");

                memberScope = new TableVariableRowScope(variableSpace.Resolve<TableVariable>(scopeVariable), rootScope);
            }

			var result = await compiledExpression.Evaluate(memberScope, literalAdapter);

            if (result is UndefinedValue)
                throw new FlowScriptExpressionException("The result of the expression is undefined");

            var variable = ((WorkflowVariableValue)result).Variable;

            if (variable is TupleVariable)
                throw new FlowScriptExpressionException("The result of an expression cannot be a tuple.");

            returnVariable = variable;
            // Read from rootScope, not from the row scope.
            this.resolvedVariables = rootScope.ResolvedVariables.ToList();
        }

        public ValueTask Check(IVariableSpace variableSpace)
        {
            return Check(variableSpace, null);
        }

        public WorkflowVariable ReturnVariable
        {
            get
            {
                return returnVariable;
            }
        }

        /// <summary>
        /// Tries, in order: the cached result, a direct lookup when the code is one variable
        /// present in the space, a record member lookup for a single dot accessor, and finally a
        /// full Check whose failure gives null.
        /// </summary>
        public async ValueTask<WorkflowVariable> TryGetReturnVariableOrNull(IVariableSpace variableSpace)
        {
            if (returnVariable != null)
                return returnVariable;

            if (TryGetSingleVariable(out var name) && variableSpace.ContainsVariable(name))
            {
                return variableSpace.GetVariableOrNull(name);
            }
            else if (TryGetSingleDotAccessor(out var containerName, out var memberName))
            {
                if (variableSpace.GetVariableOrNull(containerName) is RecordVariable record && record.Members.ContainsKey(memberName))
                {
                    return record.Members[memberName];
                }

                return null;
            }

            try
            {
                await Check(variableSpace);
            }
            catch
            {
                //An exception here shouldn't cause problems
                return null;
            }

            return returnVariable;
        }

        /// <summary>
        /// Any failure, including a compile error, returns false with name set to an empty string,
        /// not null.
        /// </summary>
        public bool TryGetSingleVariable(out string name)
        {
            try
            {
                CompileIfNeeded();

                return compiledExpression.ExpressionNode.TryGetSingleVariable(out name);
            }
            catch
            {
                name = "";
                return false;
            }
        }

        public bool TryGetSingleDotAccessor(out string containerName, out string memberName)
        {
            // Both outputs are null before anything can throw, so every return path leaves them
            // defined.
            containerName = memberName = null;

            try
            {
                CompileIfNeeded();

                if (!compiledExpression.ExpressionNode.HasSingleChild<DotAccessorNode>())
                    return false;

                var node = compiledExpression.ExpressionNode.GetSingleChild<DotAccessorNode>();

                // Names are filled only when the container is a plain symbol, such as a in a.b.
                if (node.ContainerNode is SymbolNode symbolNode)
                {
                    containerName = symbolNode.SymbolName;
                    memberName = node.MemberName;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public ValueTask<IEnumerable<WorkflowVariable>> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace)
        {
            return TryGetResolvedVariablesOrEmpty(variableSpace, null);
        }

        /// <summary>
        /// After a successful Check the cached list is returned whatever the arguments; otherwise
        /// Check runs here, its exceptions are swallowed, and a failed Check gives an empty
        /// sequence.
        /// </summary>
        public async ValueTask<IEnumerable<WorkflowVariable>> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace, VariableUsage scopeVariable)
        {
            if (resolvedVariables != null)
                return resolvedVariables;

            try
            {
                await Check(variableSpace, scopeVariable);
            }
            catch
            {
            }

            return resolvedVariables ?? Enumerable.Empty<WorkflowVariable>();
        }

        [JsonIgnore]
        public bool IsSingleVariable
        {
            get
            {
                CompileIfNeeded();

                return compiledExpression.ExpressionNode.IsSingleVariable;
            }
        }

        /// <summary>
        /// Parses Code with this instance's context and optimizes the tree in place. The field is
        /// assigned only after parsing returns, so a parser exception caches nothing and the next
        /// call parses again.
        /// </summary>
        private void CompileIfNeeded()
        {
            if (compiledExpression == null)
            {
                compiledExpression = new ExpressionParser(context).CompileExpression(Code);

                Optimizer.OptimizeExpression(compiledExpression.ExpressionNode);
            }
        }
    }
}
