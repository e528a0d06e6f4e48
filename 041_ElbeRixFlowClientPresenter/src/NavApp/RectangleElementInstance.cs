/*
 * Immutable leaf element record with an id, a layout and a color.
 */
using System.Drawing;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record RectangleElementInstance(
    NavAppElementId Id,
    Layout Layout,
    Color Color) : IElementInstance;
