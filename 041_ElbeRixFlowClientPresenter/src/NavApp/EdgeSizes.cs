/*
 * Holds four float edge widths (left, top, right, bottom) as an immutable value.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public readonly record struct EdgeSizes(float Left, float Top, float Right, float Bottom)
{
    public static EdgeSizes Zero { get; } = new(0, 0, 0, 0);
}
