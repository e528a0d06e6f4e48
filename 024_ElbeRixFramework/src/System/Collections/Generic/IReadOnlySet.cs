#if NETFRAMEWORK
namespace System.Collections.Generic;

/// <summary>
/// The read-only set view of newer .NET (net48 build only). .NET Framework's HashSet does not implement
/// it, so here it is a view over a set that a HashSet converts to.
/// </summary>
public sealed class IReadOnlySet<T>(ISet<T> set) : IReadOnlyCollection<T>
{
    public int Count => set.Count;

    public bool Contains(T item) => set.Contains(item);

    public IEnumerator<T> GetEnumerator() => set.GetEnumerator();

    Collections.IEnumerator Collections.IEnumerable.GetEnumerator() => set.GetEnumerator();

    public static implicit operator IReadOnlySet<T>(HashSet<T> set) => set == null ? null : new IReadOnlySet<T>(set);

    public static implicit operator IReadOnlySet<T>(Immutable.ImmutableHashSet<T> set) => set == null ? null : new IReadOnlySet<T>(set);
}
#endif
