using Client.Glossary;
using Engine.Scripting2;

namespace Client.Core.Execution;

/// <summary>
/// An element of a navigational app's layout; its expression evaluates to its properties (layout
/// and others).
/// </summary>
public abstract record NavAppElement(NavAppElementId Id, FlowExpression Expression);

public sealed record NavAppContainerElement(NavAppElementId Id, FlowExpression Expression, IReadOnlyList<NavAppElement> Children) : NavAppElement(Id, Expression);

public sealed record NavAppRectangleElement(NavAppElementId Id, FlowExpression Expression) : NavAppElement(Id, Expression);

public sealed record NavAppToggleElement(NavAppElementId Id, FlowExpression Expression) : NavAppElement(Id, Expression);

/// <summary>
/// Repeats its item template once per item of the source sequence; each item, after the item
/// transform, is bound to the item variable.
/// </summary>
public sealed record NavAppRepeaterElement(NavAppElementId Id, FlowExpression Expression, FlowExpression SourceExpression, string ItemVariableName, FlowExpression ItemTransform, NavAppElement ItemTemplate) : NavAppElement(Id, Expression);
