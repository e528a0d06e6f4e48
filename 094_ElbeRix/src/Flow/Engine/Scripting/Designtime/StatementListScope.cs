/*
 * Collects the names declared inside one statement list at design time (variables, type
 * definitions and functions) in a single dictionary and falls back to a parent scope for
 * everything it does not hold. Lookups check the local dictionary first, so a local name hides a
 * parent name with the same spelling. Autocomplete lists local entries before the parent's
 * entries. The resolution context comes from the parent; the scope never reports itself as runtime
 * and has no expectation.
 */
#define TRACE
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    class StatementListScope : IDesigntimeExpressionScope, IMutableScope
    {
        private readonly IDesigntimeExpressionScope parent;
        /// <summary>
        /// Variables, types and functions share this one dictionary keyed by name. Adding any name
        /// already present throws ArgumentException, even when the two entries are of different
        /// kinds, such as a type and a variable.
        /// </summary>
        private Dictionary<string, IValue> variables = new Dictionary<string, IValue>();

        public StatementListScope(IDesigntimeExpressionScope parent)
        {
            this.parent = parent;
        }

        public void AddVariable(string name, IValue value)
        {
            variables.Add(name, value);
        }

        public void AddVariable(WorkflowVariable variable)
        {
            variables.Add(variable.Name, variable.ToIValue());
        }

        public void AddTypeDefinition(TypeValue type)
        {
            variables.Add(type.TypeName, type);
        }

        public void AddFunction(string name, FunctionValue functionValue)
        {
            variables.Add(name, functionValue);
        }

        #region IDesigntimeExpressionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                // Local entries are grouped by kind in a fixed order: variables, types, extern
                // instances, functions, then modules. The parent's items follow them, so a
                // shadowed parent name still shows up a second time.
                return variables.Where(v => v.Value.IsVariable()).Select(v => AutoCompleteItem.CreateVariableItem(v.Value.AsVariable().Variable))
                    .Concat(variables.Where(v => v.Value.IsType()).Select(p => AutoCompleteItem.CreateTypeItem(p.Key)))
                    .Concat(variables.Where(v => v.Value.IsExternInstance()).Select(v => AutoCompleteItem.CreateObjectItem(v.Key)))
                    .Concat(variables.Where(v => v.Value.IsFunction()).Select(p => AutoCompleteItem.CreateFunctionItem(p.Key)))
                    .Concat(variables.Where(v => v.Value.IsModule()).Select(m => AutoCompleteItem.CreateModuleItem(m.Key)))
                    .Concat(parent.AutocompleteItems);
            }
        }

        public IEnumerable<WorkflowVariable> Locals
        {
            // Only entries that are WorkflowVariableValue instances count as locals. Types,
            // functions and other values stored in the dictionary are skipped.
            get { return variables.Values.OfType<WorkflowVariableValue>().Select(v => v.Variable); }
        }

        #endregion

        #region IExpressionScope Members

        public IValue ResolveVariable(string symbol)
        {
            if (variables.ContainsKey(symbol))
                return variables[symbol];

            return parent.ResolveVariable(symbol);
        }

        public bool HasVariable(string symbol)
        {
            return variables.ContainsKey(symbol) || parent.HasVariable(symbol);
        }

        public IFunctionLibrary CreateFunctionLibrary()
        {
            // The library is bound to this scope, so function calls made inside it see the local
            // names.
            return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }

        public bool IsRuntime
        {
            get { return false; }
        }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return parent.ResolutionContext; }
        }

        public IComplexContents Expectation
        {
            get { return null; }
        }

        #endregion
    }
}
