/*
 * Element record with an id and children but no layout of its own.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record RepeaterElementInstance(
    NavAppElementId Id,
    IReadOnlyList<IElementInstance> Children) : IElementInstance;
