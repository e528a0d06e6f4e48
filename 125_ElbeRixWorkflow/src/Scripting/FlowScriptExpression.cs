/*
 * Holds the source of a flow-script expression, compiles it once on first need, and runs it in one
 * of two modes. Check evaluates it at design time against workflow variables, recording each
 * variable resolved through the root scope and the variable the expression returns. Evaluate runs
 * it against live trinkets and returns the resulting trinket. Evaluate, Check and
 * FindAllValueSymbols share the compiled form through one cached field. That field is excluded
 * from binary serialization, so a deserialized instance compiles again on first use.
 */
using Newtonsoft.Json;
using ElbeRix.Workflow.Scripting.Analysis;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting
{
    [Serializable]
    public class FlowScriptExpression
    {
        /// <summary>
        /// Set only when Check completes; it also round-trips through serializers via __IsChecked.
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// Assigned together with returnVariable at the end of a successful Check; a Check that
        /// throws leaves the earlier values in place.
        /// </summary>
        private List<WorkflowVariableReference> variableReferences;
        private WorkflowVariable returnVariable;

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string Code { get; private set; }

        /// <summary>
        /// Null is rejected here; the parameterless constructor leaves Code unset until a
        /// serializer fills it through __Code.
        /// </summary>
        public FlowScriptExpression(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }

            Code = code;
        }

        public FlowScriptExpression()
        {
        }

        [NonSerialized]
        private CompiledExpression compiledExpression;

        public ElbeRix.Connector.Data.Trinket Evaluate(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var scope = new TrinketExpressionScope(trinkets, workflowTaskScheduler);
            var literals = new TrinketLiteralAdapter();
            var functions = new RuntimeFunctions(scope, literals);

            // The expression is compiled lazily and the result kept, so repeated evaluations reuse
            // a single parse.
            if (compiledExpression == null)
            {
                var parser = new ExpressionParser();
                compiledExpression = parser.CompileExpression(Code);
            }

            var result = compiledExpression.Evaluate(scope, functions, literals);
            // An undefined result is reported as a syntax error instead of being returned to the
            // caller.
            if(result is UndefinedValue)
            {
                throw new SyntaxException("The result of the expression is undefined");
            }

            return (result as TrinketValueObject).Trinket;
        }

        public IEnumerable<string> FindAllValueSymbols()
        {
            try
            {
                if (compiledExpression == null)
                {
                    var parser = new ExpressionParser();
                    compiledExpression = parser.CompileExpression(Code);
                }

                var literals = new WorkflowVariableLiteralAdapter();
                var scope = new WorkflowVariableScope(WorkflowVariableCollection.Empty);
                var functions = new DesigntimeFunctions(literals, scope);

                // Walks all nodes, keeps symbol nodes and drops the names the design-time function
                // library knows, leaving only value symbols; the names are not de-duplicated.
                return compiledExpression.FindAllNodes().Where(n => n.Node is SymbolNode).Where(n => !functions.HasFunction((n.Node as SymbolNode).SymbolName)).Select(n => (n.Node as SymbolNode).SymbolName);
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        public void Check(WorkflowVariableCollection variableSpace, VariableUsage scopeVariable = null)
        {
            var root = new WorkflowVariableScope(variableSpace);
            var literals = new WorkflowVariableLiteralAdapter();
            var refs = new List<WorkflowVariableReference>();

            IDesigntimeExpressionScope scope = root;
            // With a scope variable, evaluation runs through a RecordSetVariableRowScope built
            // over the resolved record set, with root as its parent.
            if (scopeVariable != null)
            {
                if (scopeVariable.ExpectedType != WorkflowVariable.VariableType.RecordSet)
                {
                    throw new FlowScriptExpressionException("Only recordset scopes are supported.");
                }

                if (!variableSpace.CanResolve(scopeVariable))
                {
                    throw new FlowScriptExpressionException(string.Format("Cannot find record set variable '{0}'", scopeVariable));
                }

                var recordset = variableSpace.Resolve<RecordSetVariable>(scopeVariable);
                scope = new RecordSetVariableRowScope(recordset, root);
            }

            var functions = new DesigntimeFunctions(literals, scope);

            // Subscribed before Evaluate so resolutions made during evaluation are captured; only
            // events raised by root are recorded.
            root.VariableResolved += (s, e) =>
            {
                refs.Add(e.VariableReference);
            };

            if (compiledExpression == null)
            {
                var parser = new ExpressionParser();
                compiledExpression = parser.CompileExpression(Code);
            }

            var result = compiledExpression.Evaluate(scope, functions, literals);
            if (result is UndefinedValue)
            {
                throw new FlowScriptExpressionException("The result of the expression is undefined");
            }

            var resultValue = (result as WorkflowVariableValue).Variable;
            // A tuple cannot serve as a single return value, so it is rejected before any state is
            // stored.
            if (resultValue is TupleVariable)
            {
                throw new FlowScriptExpressionException("The result of an expression cannot be a tuple.");
            }
            isChecked = true;
            returnVariable = resultValue;
            variableReferences = refs;
        }

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public IEnumerable<WorkflowVariableReference> VariableReferences
        {
            get
            {
                return variableReferences ?? Enumerable.Empty<WorkflowVariableReference>();
            }
        }

        public WorkflowVariable ReturnVariable
        {
            get
            {
                return returnVariable;
            }
        }

        [System.Xml.Serialization.XmlElement("IsChecked")]
        [JsonProperty("IsChecked")]
        public bool __IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }
        [System.Xml.Serialization.XmlElement("Code")]
        [JsonProperty("Code")]
        public string __Code
        {
            get { return Code; }
            set { Code = value; }
        }
    }
}
