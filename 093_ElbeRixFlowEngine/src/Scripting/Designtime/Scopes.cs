/*
 * Provides the design-time scopes that script names resolve through while a program is validated.
 * StatementListScope keeps the variables, types, functions and modules declared in one statement
 * list in its own table and falls back to its parent for everything else. RecordVariableScope and
 * TableVariableRowScope build on ChainedExpressionScope to expose a record's or table row's
 * members as variables, or, when an alias is given, the whole row as one record variable under
 * that alias. Each scope reports IsRuntime as false and creates one DesigntimeFunctions library
 * bound to itself on first request, then reuses it. Autocomplete lists this level's items before
 * the parent's.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Engine.Model.Variables;
	using ElbeRix.Flow.Engine.Scripting.Runtime;
	using ElbeRix.Framework;
	using ElbeRix.Framework.Util;
	
	/// <summary>
    /// A variable frame that contains user-created variables.
    /// </summary>
    /// <remarks>
    /// This essentially serves the only purpose of supporting adding variables in different frames of execution in one statement list,
    /// such as an if - then block or the body of a for each loop. If those sub-frames weren't hidden from the parent in which they were
    /// declared, it would be possible to reference the variables from within those frames outside of that frame.
    /// </remarks>
    internal class StatementListScope : IDesigntimeExpressionScope, IMutableScope
    {
        /// <summary>
        /// One table holds variables, types, functions and modules, so a name can be used only once
        /// per scope across all kinds.
        /// </summary>
        private readonly Dictionary<string, IValue> _variables = new Dictionary<string, IValue>();
        private readonly IDesigntimeExpressionScope _parent;
        private DesigntimeFunctions _functions;

        public StatementListScope(IDesigntimeExpressionScope parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// All four Add methods use Dictionary.Add, which throws ArgumentException when the name
        /// already exists at this level.
        /// </summary>
        public void AddVariable(string name, IValue value)
        {
            this._variables.Add(name, value);
        }

        public void AddVariable(WorkflowVariable variable)
        {
            this._variables.Add(variable.Name, variable.ToIValue());
        }

        public void AddTypeDefinition(TypeValue type)
        {
            this._variables.Add(type.TypeName, type);
        }

        public void AddFunction(string name, FunctionValue functionValue)
        {
            this._variables.Add(name, functionValue);
        }

        #region IExecutionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                // Items are grouped as variables, then types, then functions, then modules from
                // this level, followed by the parent's items, so the parent must not be null.
                return this._variables.Where(v => v.Value.IsVariable()).Select(v => AutoCompleteItem.CreateVariableItem(v.Value.AsVariable().Variable)).Concat(
                       this._variables.Where(v => v.Value.IsType()).Select(p => AutoCompleteItem.CreateTypeItem(p.Key))).Concat(
                       this._variables.Where(v => v.Value.IsFunction()).Select(p => AutoCompleteItem.CreateFunctionItem(p.Key))).Concat(
                       this._variables.Where(v => v.Value.IsModule()).Select(m => AutoCompleteItem.CreateModuleItem(m.Key))).Concat(
                       this._parent.AutocompleteItems);
            }
        }

        public IEnumerable<WorkflowVariable> Locals
        {
            // Only this level's variables are returned, not the parent's, and types, functions and
            // modules are excluded.
            get { return this._variables.Values.OfType<WorkflowVariableValue>().Select(v => v.Variable); }
        }

        public bool HasVariable(string symbol)
        {
            // Checks this level first, then the whole parent chain.
            return this._variables.ContainsKey(symbol) || this._parent.HasVariable(symbol);
        }

        public IFunctionLibrary CreateFunctionLibrary()
        {
            return _functions ?? (_functions = new DesigntimeFunctions(WorkflowVariableLiteralAdapter.Instance, this));
        }

        /// <summary>
        /// A local entry shadows a parent entry of the same name. This method is reachable only
        /// through the IExpressionScope interface.
        /// </summary>
        ValueTask<IValue> IExpressionScope.ResolveVariable(string symbol)
        {            
            IValue value;
            if (this._variables.TryGetValue(symbol, out value))
            {
                return new ValueTask<IValue>(value);
            }

            return this._parent.ResolveVariable(symbol);
        }

        public IMaybe<TypeValue> ResolveType(string typeName)
        {
            // Types stored here through AddTypeDefinition are found by ResolveVariable, but
            // ResolveType looks only in the parent.
            return this._parent.ResolveType(typeName);
        }

        public bool IsRuntime { get { return false; } }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return this._parent.ResolutionContext; }
        }

        public IComplexContents Expectation
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// An execution scope that holds a record's scope.
    /// </summary>
    internal class RecordVariableScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        /// <summary>
        /// The record whose members this scope exposes as variables.
        /// </summary>
        private readonly RecordVariable variable;
        private readonly string alias;
        private DesigntimeFunctions _functions;

        public RecordVariableScope(RecordVariable variable, IExpressionScope parent)
            : base(parent)
        {
            this.variable = variable;
            // This constructor leaves the alias unset, so members are resolved directly by name.
            alias = null;
        }

        /// <summary>
        /// Reports design time, matching the other design-time scopes.
        /// </summary>
        public override bool IsRuntime
        {
            get { return false; }
        }

        public override IFunctionLibrary CreateFunctionLibrary()
        {
            return _functions ?? (_functions = new DesigntimeFunctions(WorkflowVariableLiteralAdapter.Instance, this));
        }

        #region ExecutionScope Members

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == this.alias)
            {
                return new ValueTask<IValue>(new WorkflowVariableValue((CreateAliasVariable())));
            }

            // Every lookup wraps the member in a new WorkflowVariableValue.
            return new ValueTask<IValue>(new WorkflowVariableValue((variable.Members[symbol])));
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == this.alias)
            {
                return true;
            }

            return this.variable.Members.ContainsKey(symbol);
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                if (alias != null)
                {
                    // With an alias, the alias is the only entry offered from this level;
                    // otherwise each member is offered. In both cases the parent's items follow.
                    return AutoCompleteItem.CreateVariableItem(CreateAliasVariable()).One().Concat(
                           ((IDesigntimeExpressionScope) Parent).AutocompleteItems);

                }

                // Parent is cast to IDesigntimeExpressionScope, so the parent must implement it.
                return this.variable.Members.Values.Select(AutoCompleteItem.CreateVariableItem).Concat(((IDesigntimeExpressionScope)Parent).AutocompleteItems);
            }
        }

        private WorkflowVariable CreateAliasVariable()
        {
            // Builds a new record named after the alias from all of the record's members on every
            // call.
            return new RecordVariable(this.alias, this.variable.Members.Values);
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            // Records define no types, so type lookups always pass on to the parent chain.
            return Actually.No<TypeValue>();
        }

        #endregion
    }

    /// <summary>
    /// An Execution scope that holds a table's scope.
    /// </summary>
    internal class TableVariableRowScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private readonly TableVariable table;
        private readonly string alias;
        private DesigntimeFunctions _functions;

        /// <summary>
        /// With an alias, the row's columns are reachable only through the alias as a single
        /// record, not by their own names.
        /// </summary>
        public TableVariableRowScope(TableVariable recordSet, IExpressionScope parent, string alias)
            : base(parent)
        {
            this.table = recordSet;
            this.alias = alias;
        }

        public TableVariableRowScope(TableVariable recordSet, IExpressionScope parent)
            : base(parent)
        {
            this.table = recordSet;
            alias = null;
        }

        public override bool IsRuntime
        {
            get { return false; }
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            return new ValueTask<IValue>(ResolveVariableOnThisLevelSynchronously(symbol));
        }

        /// <summary>
        /// Example: with alias "row", the symbol "row" resolves to a record named row holding the
        /// table's columns. Without an alias, the symbol is looked up directly among the columns.
        /// With an alias, any other symbol throws, matching HasVariableOnThisLevel, which reports
        /// false for it.
        /// </summary>
        private IValue ResolveVariableOnThisLevelSynchronously(string symbol)
        {
            if (this.alias != null && symbol == this.alias)
            {
                return new WorkflowVariableValue(CreateAliasVariable());
            }

            if (this.alias == null)
            {
                // Yield out the variables at this level, except when the variable is supposed to be found
                // with an alias.
                return new WorkflowVariableValue(this.table.Members[symbol]);
            }

            throw new ProgrammerSanityException("Variable doesn't exist on this level.");
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (this.alias != null && symbol == this.alias)
            {
                return true;
            }

            // A column name counts at this level only when no alias is set.
            return this.alias == null && this.table.Members.ContainsKey(symbol);
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            // Yields lazily: either the alias record or every column, then the parent's items when
            // a parent exists.
            get
            {
                if (this.alias != null)
                {
                    yield return AutoCompleteItem.CreateVariableItem(CreateAliasVariable());
                }
                else
                {
                    foreach (var variable in this.table.Members.Values)
                    {
                        yield return AutoCompleteItem.CreateVariableItem(variable);
                    }
                }

                if (Parent != null)
                {
                    foreach (var item in ((IDesigntimeExpressionScope)Parent).AutocompleteItems)
                    {
                        yield return item;
                    }
                }
            }
        }

        private WorkflowVariable CreateAliasVariable()
        {
            // Makes a new record named after the alias from the table's columns on each call.
            return new RecordVariable(this.alias, this.table.Members.Values);
        }

        public override IFunctionLibrary CreateFunctionLibrary()
        {
            return _functions ?? (_functions = new DesigntimeFunctions(WorkflowVariableLiteralAdapter.Instance, this));
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            return Actually.No<TypeValue>();
        }
    }
}
