/*
 * Records scroll containers by element id in first-registration order, together with each one's
 * scroll axis, an environment and its lazy repeaters. A container registered again keeps its first
 * entry. A repeater is attached at most once per container, and only to a container that is
 * already registered. The info records hold the same repeater lists the collector appends to, so
 * repeaters registered later also show up in infos returned earlier.
 */
using Client.Core.Execution;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

internal sealed class ScrollContainerCollector
{
    private readonly Dictionary<NavAppElementId, ScrollContainerInfo> _byId = new();
    private readonly List<NavAppElementId> _order = new();

    public void RegisterScrollContainer(
        NavAppContainerElement source,
        ScrollAxis axis,
        IEnvironment<Value> environment)
    {
        if (_byId.ContainsKey(source.Id))
        {
            return;
        }

        _byId[source.Id] = new ScrollContainerInfo(source, axis, new List<NavAppRepeaterElement>(), environment);
        _order.Add(source.Id);
    }

    public void RegisterLazyRepeater(NavAppElementId scrollContainerId, NavAppRepeaterElement repeater)
    {
        if (_byId.TryGetValue(scrollContainerId, out var container)
            && container.LazyRepeaters.All(x => x.Id != repeater.Id))
        {
            container.LazyRepeaters.Add(repeater);
        }
    }

    public IReadOnlyList<ScrollContainerInfo> GetScrollContainersInOrder() =>
        _order.Select(id => _byId[id]).ToList();
}

internal sealed record ScrollContainerInfo(
    NavAppContainerElement Source,
    ScrollAxis Axis,
    List<NavAppRepeaterElement> LazyRepeaters,
    IEnvironment<Value> Environment);
