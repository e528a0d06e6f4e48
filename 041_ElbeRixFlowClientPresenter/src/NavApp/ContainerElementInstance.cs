/*
 * Immutable element record with an id, a layout and child elements that Replace rebuilds.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record ContainerElementInstance(
    NavAppElementId Id,
    Layout Layout,
    IReadOnlyList<IElementInstance> Children) : IElementInstance;
