/*
 * Holds a node's flexbox properties as one mutable record whose initializers give the defaults,
 * plus a helper handing out a fresh default each time. The setters are public and a record is a
 * reference type, so nodes sharing one instance share every later change.
 */
namespace Client.Shared.FlexboxEngine;

/// <summary>The flexbox properties of one node; a new style holds the defaults.</summary>
public sealed record FlexStyle
{
    public FlexLayoutDirection Direction { get; set; } = FlexLayoutDirection.Inherit;
    public FlexDirection FlexDirection { get; set; } = FlexDirection.Column;
    public FlexJustify JustifyContent { get; set; } = FlexJustify.FlexStart;
    public FlexAlign AlignContent { get; set; } = FlexAlign.FlexStart;
    public FlexAlign AlignItems { get; set; } = FlexAlign.Stretch;
    public FlexAlign AlignSelf { get; set; } = FlexAlign.Auto;
    public FlexWrap FlexWrap { get; set; } = FlexWrap.NoWrap;
    public FlexOverflow Overflow { get; set; } = FlexOverflow.Visible;
    public FlexDisplay Display { get; set; } = FlexDisplay.Flex;
    /// <summary>
    /// Grow and shrink factors start at 0, unlike CSS, where flex-shrink defaults to 1.
    /// </summary>
    public float FlexGrow { get; set; }
    public float FlexShrink { get; set; }
    public FlexValue FlexBasis { get; set; } = FlexValue.Auto;
    public FlexValue Width { get; set; } = FlexValue.Auto;
    public FlexValue Height { get; set; } = FlexValue.Auto;
    /// <summary>
    /// Min and max lengths start Undefined rather than Auto, keeping an unset bound apart from auto
    /// sizing.
    /// </summary>
    public FlexValue MinWidth { get; set; } = FlexValue.Undefined;
    public FlexValue MinHeight { get; set; } = FlexValue.Undefined;
    public FlexValue MaxWidth { get; set; } = FlexValue.Undefined;
    public FlexValue MaxHeight { get; set; } = FlexValue.Undefined;
    /// <summary>
    /// Each initializer calls Uniform, which builds a new FlexEdges, so margin, padding, border and
    /// position never share one instance.
    /// </summary>
    public FlexEdges Margin { get; set; } = FlexEdges.Uniform(FlexValue.Undefined);
    public FlexEdges Padding { get; set; } = FlexEdges.Uniform(FlexValue.Undefined);
    public FlexEdges Border { get; set; } = FlexEdges.Uniform(FlexValue.Undefined);
    public FlexPositionType PositionType { get; set; } = FlexPositionType.Relative;
    public FlexEdges Position { get; set; } = FlexEdges.Uniform(FlexValue.Undefined);
    /// <summary>
    /// NaN marks no aspect ratio; test it with float.IsNaN, since NaN never equals itself.
    /// </summary>
    public float AspectRatio { get; set; } = float.NaN;
    public FlexGap Gap { get; set; } = new(FlexValue.Undefined, FlexValue.Undefined);
}

public static class FlexStyleDefaults
{
    /// <summary>A fresh style with every default, so a caller changing it changes no other style.</summary>
    public static FlexStyle Default => new();
}
