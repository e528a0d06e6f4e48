/*
 * Describes an element box as an immutable record: position, size, and margin, border and padding
 * edges.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public record Layout(
    float X,
    float Y,
    float Width,
    float Height,
    EdgeSizes Margin,
    EdgeSizes Border,
    EdgeSizes Padding)
{
    /// <summary>全零布局。</summary>
    public static Layout Empty { get; } = new(0, 0, 0, 0,
        EdgeSizes.Zero, EdgeSizes.Zero, EdgeSizes.Zero);
}
