/*
 * Extends a parent design-time scope with a single declared type name, which resolves both as a
 * type and as a variable to a `TypeValue` that has no members. Every other name is passed to the
 * parent for lookup, variable checks and resolution. The resolution context also comes from the
 * parent, and autocomplete lists the declared type ahead of the parent's items. The function
 * library is created on first request and reused on later calls.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting.Designtime;

internal class TypeDeclarationScope : IDesigntimeExpressionScope
{
    /// <summary>
    /// Filled on the first `CreateFunctionLibrary` call and returned unchanged afterwards.
    /// </summary>
    private DesigntimeFunctions? _functions;

    public TypeDeclarationScope(string typeName, IDesigntimeExpressionScope parent)
    {
        TypeName = typeName;
        Parent = parent;
    }

    public string TypeName { get; private set; }

    public IDesigntimeExpressionScope Parent { get; private set; }

    public IEnumerable<AutoCompleteItem> AutocompleteItems =>
        new[]{ AutoCompleteItem.CreateTypeItem(TypeName) }
        .Concat(Parent?.AutocompleteItems ?? Enumerable.Empty<AutoCompleteItem>());

    public bool IsRuntime => false;

    public IExpressionResolutionContext ResolutionContext => Parent.ResolutionContext;

    public Model.Variables.IComplexContents? Expectation => null;

    public IFunctionLibrary CreateFunctionLibrary() =>
        _functions ??= new DesigntimeFunctions(WorkflowVariableLiteralAdapter.Instance, this);

    /// <summary>
    /// The declared name counts as a variable so that `ResolveVariable` can answer it.
    /// </summary>
    public bool HasVariable(string symbol) => symbol == TypeName || Parent.HasVariable(symbol);

    /// <summary>
    /// Only the declared name resolves here, and it resolves to a type with no members; other names
    /// are passed on to the parent.
    /// </summary>
    public IMaybe<TypeValue> ResolveType(string typeName)
    {
        if (typeName != TypeName)
        {
            return Parent.ResolveType(typeName);
        }

        return new TypeValue(typeName, new Model.Variables.DirectComplexContents(Enumerable.Empty<Model.Variables.WorkflowVariable>()))
            .ToSome();
    }

    public ValueTask<IValue> ResolveVariable(string symbol)
    {
        // For the declared name `ResolveType` returns a value, so the symbol evaluates to the
        // memberless `TypeValue` itself.
        if (symbol == TypeName && ResolveType(symbol).TryGetValue(out var type))
        {
            return new ValueTask<IValue>(type);
        }

        return Parent.ResolveVariable(symbol);
    }
}
