/*
 * Turns one text into syntax trees by recursive descent. The constructor tokenizes the whole text
 * up front, and a cursor then moves over the token list through Take, Accept and Expect. There are
 * three entry points: expressions and types must be followed by the End token, while a program
 * reads declarations until End. Expressions go down from the conditional through six binary
 * precedence levels to unary, postfix and primary forms. Types go down from unions through postfix
 * suffixes to primary types. A failure throws a ParseException located at the current token, built
 * by Unexpected.
 */
using Engine.Scripting2.Syntax;

namespace Engine.Scripting2.Parsing;

/// <summary>
/// Recursive descent over the tokens of one text. The first syntax error throws a
/// <see cref="ParseException"/>.
/// </summary>
internal sealed class Parser
{
    /// <summary>
    /// Levels run from loosest to tightest binding. ParseBinary(0) starts at "||", and a level
    /// equal to the count (6) falls through to unary, so "1 + 2 * 3" groups as 1 + (2 * 3) and "a
    /// || b &amp;&amp; c" as a || (b &amp;&amp; c).
    /// </summary>
    private static readonly string[][] BinaryLevels =
    [
        ["||"],
        ["&&"],
        ["==", "!="],
        ["<", "<=", ">", ">="],
        ["+", "-"],
        ["*", "/", "%"]
    ];

    private readonly List<Token> _tokens;
    private int _position;

    public Parser(string source)
    {
        _tokens = Tokenizer.Tokenize(source);
    }

    /// <summary>
    /// The tokenizer ends every list with an End token. The steps here only take tokens they have
    /// matched, and End matches none of them, so the cursor stops on End rather than running past
    /// the list.
    /// </summary>
    private Token Current => _tokens[_position];

    /// <summary>
    /// Clamped to the last token, so a one-token lookahead at the end of the text sees End instead
    /// of indexing past the list.
    /// </summary>
    private Token Next => _tokens[Math.Min(_position + 1, _tokens.Count - 1)];

    public Expr ParseExpressionToEnd()
    {
        var expr = ParseExpression();
        ExpectEnd();
        return expr;
    }

    public TypeSyntax ParseTypeToEnd()
    {
        var type = ParseType();
        ExpectEnd();
        return type;
    }

    /// <summary>
    /// No ExpectEnd is needed here, because the loop itself runs until End.
    /// </summary>
    public IReadOnlyList<Declaration> ParseProgram()
    {
        var members = new List<Declaration>();
        while (Current.Kind != TokenKind.End)
            members.Add(ParseDeclaration());
        return members;
    }

    private Declaration ParseDeclaration()
    {
        var start = Current.Location;
        // The keyword must be a whole identifier token, so a name like "modules" is not taken as
        // it. The body recurses through ParseDeclaration until "}". When "}" is missing, the
        // nested call meets End and reports that a declaration was expected.
        if (Accept("module", word: true))
        {
            var moduleName = ExpectIdentifier();
            Expect("{");
            var members = new List<Declaration>();
            while (!Current.Is("}"))
                members.Add(ParseDeclaration());
            var end = Expect("}");
            return new ModuleDeclaration(moduleName, members, Location.Span(start, end));
        }

        // "private" is read before let and function only, so "private module" fails with the error
        // that a declaration was expected.
        var isPrivate = Accept("private", word: true);
        if (Accept("let", word: true))
        {
            var name = ExpectIdentifier();
            var annotation = Accept(":") ? ParseType() : null;
            Expect("=");
            var value = ParseExpression();
            Accept(";");
            // The span ends at the value, so an optional ";" after it lies outside the
            // declaration's location.
            return new LetDeclaration(name, isPrivate, annotation, value, Location.Span(start, value.Location));
        }

        if (Accept("function", word: true))
        {
            var name = ExpectIdentifier();
            Expect("(");
            var parameters = new List<(string, TypeSyntax)>();
            // The loop stops at ")" or when no comma follows, so a trailing comma is allowed. In
            // "(a: T b: U)" parsing stops after T, and Expect(")") then fails on b.
            while (!Current.Is(")"))
            {
                var parameter = ExpectIdentifier();
                Expect(":");
                parameters.Add((parameter, ParseType()));
                if (!Accept(","))
                    break;
            }

            Expect(")");
            // A ":" followed directly by "=>" is consumed without a type, so "f(): => x" and "f()
            // => x" both have no return type.
            var returnType = Accept(":") && !Current.Is("=>") ? ParseType() : null;
            Expect("=>");
            var body = ParseExpression();
            Accept(";");
            return new FunctionDeclaration(name, isPrivate, parameters, returnType, body, Location.Span(start, body.Location));
        }

        throw Unexpected("a declaration");
    }

    /// <summary>
    /// Both branches are full expressions, so conditionals nest to the right: "a ? b : c ? d : e"
    /// puts the second conditional in the else branch. The condition itself is only a binary
    /// expression, so a conditional used as a condition needs parentheses.
    /// </summary>
    private Expr ParseExpression()
    {
        var condition = ParseBinary(0);
        if (!Accept("?"))
            return condition;

        var then = ParseExpression();
        Expect(":");
        var otherwise = ParseExpression();
        return new ConditionalExpr(condition, then, otherwise, Location.Span(condition.Location, otherwise.Location));
    }

    private Expr ParseBinary(int level)
    {
        if (level == BinaryLevels.Length)
            return ParseUnary();

        var left = ParseBinary(level + 1);
        // Only symbol tokens count as operators, so a text literal such as '+' never continues the
        // chain. The loop folds to the left: "1 - 2 - 3" becomes (1 - 2) - 3.
        while (Current.Kind == TokenKind.Symbol && BinaryLevels[level].Contains(Current.Text))
        {
            var op = Take().Text;
            var right = ParseBinary(level + 1);
            left = new BinaryExpr(op, left, right, Location.Span(left.Location, right.Location));
        }

        return left;
    }

    private Expr ParseUnary()
    {
        // Recursing allows stacked operators such as "!-x". Postfix forms attach to the primary
        // before the unary applies, so "-a.b" negates a.b.
        if (Current.Is("-") || Current.Is("!"))
        {
            var op = Take();
            var operand = ParseUnary();
            return new UnaryExpr(op.Text, operand, Location.Span(op.Location, operand.Location));
        }

        return ParsePostfix(ParsePrimary());
    }

    private Expr ParsePostfix(Expr expr)
    {
        while (true)
        {
            if (Accept("."))
            {
                // The member token is kept before ExpectIdentifier takes it, so that its location
                // can end the span.
                var member = Current;
                ExpectIdentifier();
                expr = new MemberExpr(expr, member.Text, Location.Span(expr.Location, member.Location));
            }
            else if (Accept("("))
            {
                var arguments = ParseList(")", ParseExpression);
                expr = new CallExpr(expr, arguments, Location.Span(expr.Location, Expect(")")));
            }
            else if (Accept("["))
            {
                var index = ParseExpression();
                expr = new IndexExpr(expr, index, Location.Span(expr.Location, Expect("]")));
            }
            else
                return expr;
        }
    }

    private Expr ParsePrimary()
    {
        var token = Current;
        switch (token.Kind)
        {
            case TokenKind.Number:
                Take();
                return new NumberExpr(Tokenizer.ParseNumber(token), token.Location);
            case TokenKind.Text:
                Take();
                return new TextExpr(token.Text, token.Location);
            case TokenKind.Identifier:
                Take();
                // true, false and null arrive as identifiers and are recognised here. "provide"
                // becomes a provide expression only when "<" follows directly; "provide(x)" is an
                // ordinary call of a name.
                return token.Text switch
                {
                    "true" => new BooleanExpr(true, token.Location),
                    "false" => new BooleanExpr(false, token.Location),
                    "null" => new NullExpr(token.Location),
                    "provide" when Current.Is("<") => ParseProvide(token.Location),
                    _ => new NameExpr(token.Text, token.Location)
                };
        }

        // The inner node is returned as it is, so no grouping node remains and its location leaves
        // out the parentheses.
        if (Accept("("))
        {
            var inner = ParseExpression();
            Expect(")");
            return inner;
        }

        if (Accept("["))
        {
            var elements = ParseList("]", ParseExpression);
            return new SequenceExpr(elements, Location.Span(token.Location, Expect("]")));
        }

        if (Accept("{"))
        {
            var fields = ParseList("}", () =>
            {
                // A field key may be an identifier or a text literal, as in { 'a b': 1 }.
                var name = ExpectKey();
                Expect(":");
                return (name, ParseExpression());
            });
            return new RecordExpr(fields, Location.Span(token.Location, Expect("}")));
        }

        throw Unexpected("an expression");
    }

    private Expr ParseProvide(Location start)
    {
        Expect("<");
        var type = ParseType();
        Expect(">");
        Expect("(");
        var key = Current;
        // The key must be one text literal; a name or another expression in its place is rejected.
        if (key.Kind != TokenKind.Text)
            throw Unexpected("a text key");
        Take();
        return new ProvideExpr(type, key.Text, Location.Span(start, Expect(")")));
    }

    private TypeSyntax ParseType()
    {
        // A single case is returned unwrapped, so a union always has at least two cases. Each case
        // is a postfix type, so "A | B[]" means A | (B[]).
        var first = ParsePostfixType();
        if (!Current.Is("|"))
            return first;

        var cases = new List<TypeSyntax> { first };
        while (Accept("|"))
            cases.Add(ParsePostfixType());
        return new UnionType(cases, Location.Span(first.Location, cases[^1].Location));
    }

    private TypeSyntax ParsePostfixType()
    {
        var type = ParsePrimaryType();
        while (true)
        {
            // "[" is a sequence suffix only when "]" comes right after it, so "T[x]" ends the type
            // at "[". Suffixes stack from left to right: "T[]?" is a nullable sequence, and "T?[]"
            // is a sequence of nullables.
            if (Current.Is("[") && Next.Is("]"))
            {
                Take();
                type = new SequenceType(type, Location.Span(type.Location, Take().Location));
            }
            else if (Current.Is("?"))
                type = new NullableType(type, Location.Span(type.Location, Take().Location));
            else
                return type;
        }
    }

    private TypeSyntax ParsePrimaryType()
    {
        var token = Current;
        if (token.Kind == TokenKind.Text)
        {
            Take();
            return new TextLiteralType(token.Text, token.Location);
        }

        if (token.Kind == TokenKind.Identifier)
        {
            Take();
            // true and false written as types give boolean literal types, not named types.
            if (token.Text is "true" or "false")
                return new BooleanLiteralType(token.Text == "true", token.Location);

            var path = new List<string> { token.Text };
            var end = token.Location;
            // A dotted path such as "Outer.Inner.T" becomes one NamedType. The end location is
            // taken before each name is consumed, so the span stops at the last name.
            while (Accept("."))
            {
                end = Current.Location;
                path.Add(ExpectIdentifier());
            }

            return new NamedType(path, Location.Span(token.Location, end));
        }

        if (Accept("{"))
        {
            // Members may be separated by commas or semicolons, and "?" after a key marks it
            // optional, as in { a: number; b?: text }.
            var members = ParseList("}", () =>
            {
                var name = ExpectKey();
                var optional = Accept("?");
                Expect(":");
                return (name, optional, ParseType());
            }, orSemicolons: true);
            return new RecordType(members, Location.Span(token.Location, Expect("}")));
        }

        if (Accept("("))
        {
            // Either the parameters of a function type, which may be named, or a type in parentheses.
            var items = ParseList(")", () =>
            {
                // Parameter names are skipped and not kept, so "(x: number) -> text" and "(number)
                // -> text" give the same FunctionType. The lookahead tells "x:" apart from a type
                // named x.
                if (Current.Kind == TokenKind.Identifier && Next.Is(":"))
                {
                    Take();
                    Take();
                }

                return ParseType();
            });
            Expect(")");
            if (Accept("->"))
            {
                var result = ParseType();
                return new FunctionType(items, result, Location.Span(token.Location, result.Location));
            }

            // Without "->" the parentheses only group. "()" or "(A, B)" with no arrow falls
            // through to the error, which then names the token after ")".
            if (items.Count == 1)
                return items[0];
        }

        throw Unexpected("a type");
    }

    /// <summary>
    /// Items separated by commas (or semicolons, in record types) up to the closing symbol, which
    /// is left for the caller; a separator after the last item is allowed.
    /// </summary>
    private List<T> ParseList<T>(string close, Func<T> parseItem, bool orSemicolons = false)
    {
        var items = new List<T>();
        while (!Current.Is(close))
        {
            items.Add(parseItem());
            // When no separator follows, the loop ends. The closing symbol is left for the
            // caller's Expect, which reports any other token.
            if (!Accept(",") && !(orSemicolons && Accept(";")))
                break;
        }

        return items;
    }

    private string ExpectKey()
    {
        if (Current.Kind is not (TokenKind.Identifier or TokenKind.Text))
            throw Unexpected("a name");
        return Take().Text;
    }

    private string ExpectIdentifier()
    {
        if (Current.Kind != TokenKind.Identifier)
            throw Unexpected("a name");
        return Take().Text;
    }

    /// <summary>
    /// The location of the consumed symbol is returned, so callers can end a span at a closing
    /// bracket.
    /// </summary>
    private Location Expect(string symbol)
    {
        if (!Current.Is(symbol))
            throw Unexpected($"'{symbol}'");
        return Take().Location;
    }

    private void ExpectEnd()
    {
        if (Current.Kind != TokenKind.End)
            throw Unexpected("the end of the script");
    }

    private bool Accept(string text, bool word = false)
    {
        // In word mode only identifiers match, otherwise only symbols, so a text literal 'let'
        // never matches either way.
        if (word ? !Current.IsWord(text) : !Current.Is(text))
            return false;
        Take();
        return true;
    }

    private Token Take() => _tokens[_position++];

    /// <summary>
    /// At End the location is the empty span at the text length.
    /// </summary>
    private ParseException Unexpected(string expected) => Current.Kind == TokenKind.End
        ? new ParseException($"Expected {expected} but the script ends", Current.Location)
        : new ParseException($"Expected {expected} but found '{Current.Text}'", Current.Location);
}
