namespace Client.Shared.FlexboxEngine;

public enum FlexUnit { Undefined, Point, Percent, Auto }

/// <summary>A length of a style: points, a percentage of the parent, auto, or not set.</summary>
public readonly record struct FlexValue(float Value, FlexUnit Unit)
{
    public static FlexValue Undefined => new(float.NaN, FlexUnit.Undefined);
    public static FlexValue Auto => new(float.NaN, FlexUnit.Auto);
    public static FlexValue Point(float value) => new(value, FlexUnit.Point);
    public static FlexValue Percent(float value) => new(value, FlexUnit.Percent);

    public bool IsAuto => Unit == FlexUnit.Auto;
}

/// <summary>One length per edge (margin, padding, border or position).</summary>
public sealed record FlexEdges(FlexValue Left, FlexValue Top, FlexValue Right, FlexValue Bottom)
{
    public static FlexEdges Uniform(FlexValue value) => new(value, value, value, value);
}

/// <summary>The gap between rows and between columns.</summary>
public sealed record FlexGap(FlexValue Row, FlexValue Column);

public readonly record struct FlexSize(float Width, float Height);
