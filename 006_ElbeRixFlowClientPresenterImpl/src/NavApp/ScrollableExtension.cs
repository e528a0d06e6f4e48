/*
 * Carries the result of extending one scroll container: its layout mutations, exhaustion flag,
 * replacement instance and new handles.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

public sealed record ScrollableExtension(
    IReadOnlyList<LayoutMutation> Mutations,
    bool IsExhausted,
    ScrollableContainerElementInstance NewInstance,
    IReadOnlyList<ScrollContainerHandle> NewScrollContainers);
