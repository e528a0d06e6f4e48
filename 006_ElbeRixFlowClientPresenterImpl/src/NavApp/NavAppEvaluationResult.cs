/*
 * Pairs an evaluated layout root with the scroll-container handles found in it.
 */
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

public sealed record NavAppEvaluationResult(IElementInstance Root, IReadOnlyList<ScrollContainerHandle> ScrollContainers);
