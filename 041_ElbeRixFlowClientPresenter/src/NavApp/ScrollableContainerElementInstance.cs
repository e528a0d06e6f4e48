/*
 * Describes a container element by its id, layout, two float sizes, a scroll axis and child
 * element instances.
 */
using System.Drawing;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record ScrollableContainerElementInstance(
    NavAppElementId Id,
    Layout Layout,
    SizeF ContentSize,
    SizeF BoundedSize,
    ScrollAxis ScrollAxis,
    IReadOnlyList<IElementInstance> Children) : IElementInstance;
