namespace Client.Shared.FlexboxEngine;

public readonly record struct FlexEdgeSizes(float Left, float Top, float Right, float Bottom);

/// <summary>Where a node was placed, relative to its parent, with its resolved edges and its children's results.</summary>
public sealed record FlexLayoutResult(float X, float Y, float Width, float Height, FlexEdgeSizes Margin, FlexEdgeSizes Padding, FlexEdgeSizes Border, IReadOnlyList<FlexLayoutResult> Children);
