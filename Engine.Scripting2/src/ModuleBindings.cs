using Engine.Scripting2.Syntax;

namespace Engine.Scripting2;

/// <summary>
/// The members of one module as an environment, each worked out from its declaration on first
/// lookup and then kept. A member whose working out needs itself gets the value of onCycle.
/// </summary>
internal sealed class ModuleBindings<T>(IReadOnlyList<Declaration> members, Func<Declaration, T> bind, Func<Declaration, T> onCycle)
    : IEnvironment<T>
{
    private readonly Dictionary<string, Declaration> _declarations = members
        .Where(m => m is not ModuleDeclaration)
        .GroupBy(m => m.Name)
        .ToDictionary(g => g.Key, g => g.Last());

    private readonly Dictionary<string, T> _bound = new();
    private readonly HashSet<string> _binding = new();

    public Maybe<T> Get(string name)
    {
        if (!_declarations.TryGetValue(name, out var declaration))
            return Maybe.None;

        lock (_bound)
        {
            if (_bound.TryGetValue(name, out var bound))
                return bound;
            if (!_binding.Add(name))
                return onCycle(declaration);

            try
            {
                return _bound[name] = bind(declaration);
            }
            finally
            {
                _binding.Remove(name);
            }
        }
    }

    public IEnumerable<string> KnownNames() => _declarations.Keys;

    /// <summary>
    /// The same bindings without the private members, as seen from outside the module.
    /// </summary>
    public IEnvironment<T> Public() => new PublicView(this);

    private sealed class PublicView(ModuleBindings<T> bindings) : IEnvironment<T>
    {
        public Maybe<T> Get(string name)
            => bindings._declarations.TryGetValue(name, out var d) && !d.IsPrivate ? bindings.Get(name) : Maybe.None;

        public IEnumerable<string> KnownNames() => bindings._declarations.Values.Where(d => !d.IsPrivate).Select(d => d.Name);
    }
}
