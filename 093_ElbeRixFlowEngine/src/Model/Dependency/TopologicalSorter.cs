/*
 * Orders nodes so that each one comes after the nodes it depends on, or reports that no order
 * exists when the dependencies form a cycle. CreateSorter maps each node's key to its index and
 * sets Edges[i, j] when node i depends on the node keyed j. GetOrdering then runs a depth-first
 * search that appends a node only after all of its dependencies. The static helpers build a sorter
 * and then either reorder the nodes or list the keys that are depended on.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Dependency;

public class TopologicalSorter
{
    private readonly int _count;
    public readonly bool[,] Edges;
    private readonly HashSet<int> _visiting;
    private readonly HashSet<int> _visited;
    private readonly List<int> _sorted;
    private TopologicalSorter(int count, bool[,] edges)
    {
        _count = count;
        Edges  = edges;
        _visiting = new HashSet<int>(count);
        _visited  = new HashSet<int>(count);
        _sorted   = new List<int>(count);
    }
    public IMaybe<IReadOnlyList<int>> GetOrdering()
    {
        // Example: A, keyed "a", depends on "b", and B, keyed "b", has no dependencies, so
        // Edges[0, 1] is set. Visit(0) visits 1 first, which gives the ordering [1, 0], that is B
        // then A.
        for (int i = 0; i < _count; i++) if (!Visit(i)) return Actually.No<IReadOnlyList<int>>();
        return Actually.Yes(_sorted);
    }
    private bool Visit(int node)
    {
        if (_visited.Contains(node)) return true;
        // A node that is still on the current search path can only be reached again through a
        // cycle, and a node that depends on itself counts as one.
        if (!_visiting.Add(node)) return false;
        for (int n = 0; n < _count; n++) if (Edges[node, n] && !Visit(n)) return false;
        _visited.Add(node); _sorted.Add(node); return true;
    }
    public IEnumerable<int> GetDependencies()
    {
        // An index is yielded once for each node that depends on it, so the same index can repeat.
        for (int i = 0; i < _count; i++) for (int j = 0; j < _count; j++) if (Edges[i, j]) yield return j;
    }
    public static TopologicalSorter CreateSorter<T, TKey>(IReadOnlyList<T> nodes, Func<T, IMaybe<TKey>> getKey, Func<T, IEnumerable<TKey>> getDependencies) where TKey : notnull
    {
        Dictionary<TKey, int> dictionary = new();
        bool[,] edges = new bool[nodes.Count, nodes.Count];
        foreach ((var item, int index) in nodes.Select((x, i) => (x, i)))
            if (getKey(item).TryGetValue(out TKey key)) dictionary.Add(key, index);
        foreach ((var item, int index) in nodes.Select((x, i) => (x, i)))
            foreach (var dependency in getDependencies(item))
                if (dictionary.TryGetValue(dependency, out int value)) edges[index, value] = true;
        return new TopologicalSorter(nodes.Count, edges);
    }
    public static IEnumerable<TKey> GetDependencies<T, TKey>(IReadOnlyList<T> nodes, Func<T, IMaybe<TKey>> getKey, Func<T, IEnumerable<TKey>> getDependencies) where TKey : notnull =>
        GetDependencies(CreateSorter(nodes, getKey, getDependencies), getKey, nodes);
    public static IEnumerable<TKey> GetDependencies<T, TKey>(TopologicalSorter sorter, Func<T, IMaybe<TKey>> getKey, IReadOnlyList<T> item) where TKey : notnull =>
        sorter.GetDependencies().Choose(x => getKey(item[x]));
    public static IMaybe<IReadOnlyList<T>> Sort<T, TKey>(IReadOnlyList<T> nodes, Func<T, IMaybe<TKey>> getKey, Func<T, IEnumerable<TKey>> getDependencies) where TKey : notnull =>
        Sort(CreateSorter(nodes, getKey, getDependencies), nodes);
    public static IMaybe<IReadOnlyList<T>> Sort<T>(TopologicalSorter sorter, IReadOnlyList<T> items) =>
        sorter.GetOrdering().Select(order => order.Select(index => items[index]).ToList());
}
