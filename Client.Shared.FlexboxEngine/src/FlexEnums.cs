/*
 * Names the choices of each flexbox style property; FlexStyle picks one per property as its
 * default.
 */
namespace Client.Shared.FlexboxEngine;

public enum FlexDirection { Column, ColumnReverse, Row, RowReverse }

public enum FlexJustify { FlexStart, Center, FlexEnd, SpaceBetween, SpaceAround }

/// <summary>
/// Shared by AlignContent, AlignItems and AlignSelf, which FlexStyle defaults to FlexStart, Stretch
/// and Auto.
/// </summary>
public enum FlexAlign { Auto, FlexStart, Center, FlexEnd, Stretch, Baseline, SpaceBetween, SpaceAround }

public enum FlexWrap { NoWrap, Wrap, WrapReverse }

public enum FlexOverflow { Visible, Hidden, Scroll }

public enum FlexDisplay { Flex, None }

public enum FlexPositionType { Relative, Absolute }

public enum FlexLayoutDirection { Inherit, Ltr, Rtl }
