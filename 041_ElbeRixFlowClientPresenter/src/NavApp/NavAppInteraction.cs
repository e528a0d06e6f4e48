/*
 * Closed set of user interactions on an element; ToggleChanged carries the new boolean value.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public abstract record NavAppInteraction(NavAppElementId ElementId)
{
    public sealed record ToggleChanged(NavAppElementId ElementId, bool Value) : NavAppInteraction(ElementId)
    {
    }
}
