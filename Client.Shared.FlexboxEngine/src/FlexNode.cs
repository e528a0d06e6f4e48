namespace Client.Shared.FlexboxEngine;

/// <summary>
/// Measures a leaf: the sizes already known (NaN when not) and the space available (NaN when
/// unbounded) give the leaf's own size.
/// </summary>
public delegate FlexSize FlexMeasure(float knownWidth, float knownHeight, float availableWidth, float availableHeight);

/// <summary>A node of a layout tree: a container of child nodes, or a leaf its measure function sizes.</summary>
public sealed class FlexNode
{
    private FlexNode(FlexStyle style, IReadOnlyList<FlexNode> children, FlexMeasure measure)
    {
        Style = style;
        Children = children;
        Measure = measure;
    }

    public FlexStyle Style { get; }
    public IReadOnlyList<FlexNode> Children { get; }
    public FlexMeasure Measure { get; }

    public static FlexNode Container(FlexStyle style, FlexNode[] children) => new(style, children, null);

    public static FlexNode Leaf(FlexStyle style, FlexMeasure measure) => new(style, [], measure);
}
