/*
 * Immutable leaf element record with an id, a layout and a boolean value.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record ToggleElementInstance(
    NavAppElementId Id,
    Layout Layout,
    bool Value) : IElementInstance;
