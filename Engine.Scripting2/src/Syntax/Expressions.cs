namespace Engine.Scripting2.Syntax;

/// <summary>
/// The parsed form of an expression; each node spans the script text it came from.
/// </summary>
internal abstract record Expr(Location Location);

internal sealed record NumberExpr(decimal Value, Location Location) : Expr(Location);

internal sealed record TextExpr(string Value, Location Location) : Expr(Location);

internal sealed record BooleanExpr(bool Value, Location Location) : Expr(Location);

internal sealed record NullExpr(Location Location) : Expr(Location);

internal sealed record NameExpr(string Name, Location Location) : Expr(Location);

internal sealed record MemberExpr(Expr Target, string Member, Location Location) : Expr(Location);

internal sealed record CallExpr(Expr Target, IReadOnlyList<Expr> Arguments, Location Location) : Expr(Location);

internal sealed record IndexExpr(Expr Target, Expr Index, Location Location) : Expr(Location);

/// <summary>
/// Operator is one of <c>- !</c>.
/// </summary>
internal sealed record UnaryExpr(string Operator, Expr Operand, Location Location) : Expr(Location);

/// <summary>
/// Operator is one of <c>+ - * / % == != &lt; &lt;= &gt; &gt;= &amp;&amp; ||</c>.
/// </summary>
internal sealed record BinaryExpr(string Operator, Expr Left, Expr Right, Location Location) : Expr(Location);

internal sealed record ConditionalExpr(Expr Condition, Expr Then, Expr Else, Location Location) : Expr(Location);

internal sealed record RecordExpr(IReadOnlyList<(string Name, Expr Value)> Fields, Location Location) : Expr(Location);

internal sealed record SequenceExpr(IReadOnlyList<Expr> Elements, Location Location) : Expr(Location);

/// <summary>
/// <c>provide&lt;T&gt;('key')</c>: a function of type T that the host supplies under the key.
/// </summary>
internal sealed record ProvideExpr(TypeSyntax Type, string Key, Location Location) : Expr(Location);

/// <summary>
/// Stands for text that did not parse.
/// </summary>
internal sealed record ErrorExpr(Location Location) : Expr(Location);
