/*
 * Resolves symbols in design-time expressions against a workflow's variable space and can expose
 * non-system complex variables as named types. Each lookup checks that type table first and then
 * falls back to the variable space. Every variable fetched through ResolveVariable is recorded, so
 * callers can later read which variables an expression used. The scope also supplies a design-time
 * function library and the autocomplete list, and reports itself as not runtime.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime {
    internal class WorkflowVariableScope : IDesigntimeExpressionScope {
        private readonly IVariableSpace variableSpace;
        private readonly Dictionary<string, TypeValue> types = new Dictionary<string, TypeValue>();
        private readonly List<WorkflowVariable> resolvedVariables = new List<WorkflowVariable>();

        public WorkflowVariableScope(IVariableSpace variableSpace, IExpressionResolutionContext resolutionContext, bool includeTypes) {
            this.variableSpace = variableSpace;
            ResolutionContext = resolutionContext;
            
            // add ComplexVariables as types
            if (includeTypes) {
                // Only non-system complex variables become types; types.Add throws if two
                // variables produce the same inferred type name.
                foreach (ComplexVariable v in variableSpace.OfType<ComplexVariable>().Where(v => !v.IsSystemVariable)) {
                    string typeName = TypeValue.CreateInferredTypeName(v);
                    types.Add(typeName, new TypeValue(typeName, v.ComplexContents));
                }
            }
        }

        /// <summary>
        /// The shorter overloads omit types and fall back to DefaultResolutionContext.Get() when no
        /// context is passed.
        /// </summary>
        public WorkflowVariableScope(IVariableSpace variableSpace, IExpressionResolutionContext resolutionContext)
            : this(variableSpace, resolutionContext, false) { }

        public WorkflowVariableScope(IVariableSpace variableSpace, bool includeTypes)
            : this(variableSpace, DefaultResolutionContext.Get(), includeTypes) { }

        public WorkflowVariableScope(IVariableSpace variableSpace)
            : this(variableSpace, DefaultResolutionContext.Get(), false) { }

        public IValue ResolveVariable(string symbol) {
            // A type name shadows a variable with the same name, and such hits are not added to
            // ResolvedVariables.
            if (types.ContainsKey(symbol)) {
                return types[symbol];
            }

            WorkflowVariable workflowVariable = variableSpace.GetVariable(symbol);
            // Each call is recorded, including repeats, so the same variable can appear several
            // times in ResolvedVariables.
            resolvedVariables.Add(workflowVariable);

            return new WorkflowVariableValue(workflowVariable);
        }

        public bool HasVariable(string symbol) {
            if (types.ContainsKey(symbol)) {
                return true;
            }

            return variableSpace.ContainsVariable(symbol);
        }

        public bool IsRuntime {
            get { return false; }
        }

        public IFunctionLibrary CreateFunctionLibrary() {
            return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }

        public IExpressionResolutionContext ResolutionContext { get; private set; }

        public IEnumerable<WorkflowVariable> ResolvedVariables {
            get { return resolvedVariables; }
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems {
            get {
                // Items come in this order: user variables, then system variables, then the
                // keywords true, false and nil, then type names.
                return variableSpace.Where(v => !v.IsSystemVariable).Select(v => AutoCompleteItem.CreateVariableItem(v))
                    .Concat(variableSpace.Where(v => v.IsSystemVariable).Select(v => AutoCompleteItem.CreateVariableItem(v)))
                    .And(AutoCompleteItem.CreateKeywordItem("true"))
                    .And(AutoCompleteItem.CreateKeywordItem("false"))
                    .And(AutoCompleteItem.CreateKeywordItem("nil"))
                    .Concat(types.Values.Select(t => AutoCompleteItem.CreateTypeItem(t.TypeName)));
            }
        }

        public IComplexContents Expectation {
            // Returns null, so no expected contents are imposed on the expression.
            get { return null; }
        }
    }
}
