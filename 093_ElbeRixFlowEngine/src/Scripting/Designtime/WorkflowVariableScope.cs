/*
 * Serves as the root design-time scope over a variable space and can turn the user's complex
 * variables into named types. Lookups check those types first, then the variable space. Each
 * variable fetched from the space is appended to `ResolvedVariables`, so callers can see which
 * variables an expression used. Autocomplete lists user variables, then system variables, then the
 * `true`, `false` and `nil` keywords, then the types.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting.Designtime;

internal class WorkflowVariableScope : IDesigntimeExpressionScope
{
    public WorkflowVariableScope(
        IVariableSpace variableSpace,
        IExpressionResolutionContext resolutionContext,
        bool includeTypes = false)
    {
        this.variableSpace = variableSpace;
        this.ResolutionContext = resolutionContext;

        // Each non-system complex variable gives a type under its inferred name; `Dictionary.Add`
        // throws if two variables infer the same name.
        if (includeTypes)
        {
            foreach (var complexVariable in this.variableSpace.OfType<ComplexVariable>().Where(v => !v.IsSystemVariable))
            {
                var typeName = TypeValue.CreateInferredTypeName(complexVariable);
                types.Add(
                    typeName,
                    new TypeValue(typeName, complexVariable.ComplexContents));
            }
        }
    }

    /// <summary>
    /// Both shorter constructors use `DefaultResolutionContext.Get()`, and this one leaves type
    /// inference off unless asked.
    /// </summary>
    public WorkflowVariableScope(
        IVariableSpace variableSpace,
        bool includeTypes) : this(variableSpace, DefaultResolutionContext.Get(), includeTypes)
    {
    }

    public WorkflowVariableScope(IVariableSpace variableSpace) : this(variableSpace, DefaultResolutionContext.Get(), false)
    {
    }

    public ValueTask<IValue> ResolveVariable(string symbol)
    {
        return new ValueTask<IValue>(
            this.ResolveVariableSynchronously(symbol));
    }

    /// <summary>
    /// A type and a variable with the same name resolve to the type.
    /// </summary>
    private IValue ResolveVariableSynchronously(string symbol)
    {
        if (this.types.TryGetValue(symbol, out var type))
        {
            return type;
        }

        var variable = this.variableSpace.GetVariable(symbol);
        // The variable is appended on every lookup, so resolving a symbol twice lists it twice;
        // type hits are never recorded.
        this.resolvedVariables.Add(variable);

        return new WorkflowVariableValue(variable);
    }

    public IMaybe<TypeValue> ResolveType(string typeName)
    {
        // Unlike `TypeDeclarationScope`, there is no parent to fall back to, so unknown names give
        // none.
        return this.types.GetOrNone(typeName);
    }

    public bool HasVariable(string symbol)
    {
        if(this.types.ContainsKey(symbol))
        {
            return true;
        }

        // Types are checked first, matching the order used by `ResolveVariable`.
        return this.variableSpace.ContainsVariable(symbol);
    }
    private readonly IVariableSpace variableSpace;

    public bool IsRuntime => false;

    private DesigntimeFunctions? _functions;
    public IFunctionLibrary CreateFunctionLibrary() =>
        _functions ??= new DesigntimeFunctions(WorkflowVariableLiteralAdapter.Instance, this);

    public IExpressionResolutionContext ResolutionContext { get; private set; }

    private readonly List<WorkflowVariable> resolvedVariables = new();
    /// <summary>
    /// Holds variables in lookup order, including repeats.
    /// </summary>
    public IEnumerable<WorkflowVariable> ResolvedVariables => this.resolvedVariables;

    public IEnumerable<AutoCompleteItem> AutocompleteItems =>
        this.variableSpace.Where(v => !v.IsSystemVariable).Select(AutoCompleteItem.CreateVariableItem)
        .Concat(this.variableSpace.Where(v => v.IsSystemVariable).Select(AutoCompleteItem.CreateVariableItem))
        .And(AutoCompleteItem.CreateKeywordItem("true"))
        .And(AutoCompleteItem.CreateKeywordItem("false"))
        .And(AutoCompleteItem.CreateKeywordItem("nil"))
        .Concat(this.types.Values.Select(t => AutoCompleteItem.CreateTypeItem(t.TypeName)));

    private readonly Dictionary<string, TypeValue> types = new();

    public Model.Variables.IComplexContents? Expectation => null;
}
