/*
 * Splits a text into a flat list of tokens in one pass from left to right, and the list always
 * ends with one End token. Blanks and comments are skipped before each token, and the first
 * character then picks identifier, number, text literal or symbol. An unknown character, an
 * unterminated comment and an unterminated text each throw a ParseException. ParseNumber turns a
 * Number token's text into a decimal for the parser.
 */
using System.Globalization;
using System.Text;

namespace Engine.Scripting2.Parsing;

internal enum TokenKind
{
    Identifier,
    Number,
    Text,
    Symbol,
    End
}

/// <summary>
/// Text is the token as written, except for text literals, where it is the decoded content.
/// </summary>
internal readonly record struct Token(TokenKind Kind, string Text, Location Location)
{
    public bool Is(string symbol) => Kind == TokenKind.Symbol && Text == symbol;

    public bool IsWord(string word) => Kind == TokenKind.Identifier && Text == word;
}

/// <summary>
/// Splits script text into tokens, skipping white space and <c>//</c> and <c>/* */</c> comments.
/// </summary>
internal static class Tokenizer
{
    /// <summary>
    /// The first match in this order wins, so each two-character symbol comes before its
    /// one-character prefix. For example, "a&lt;=b" gives "&lt;=" rather than "&lt;" and then "=".
    /// </summary>
    private static readonly string[] Symbols =
        ["->", "=>", "==", "!=", "<=", ">=", "&&", "||", "?", ":", ".", ",", ";", "(", ")", "{", "}", "[", "]", "<", ">", "+", "-", "*", "/", "%", "!", "=", "|"];

    public static bool IsIdentifier(string name)
        => name.Length > 0 && IsIdentifierStart(name[0]) && name.All(IsIdentifierPart);

    /// <summary>
    /// char.IsLetter accepts letters of any script, not only ASCII.
    /// </summary>
    public static bool IsIdentifierStart(char c) => char.IsLetter(c) || c == '_' || c == '$';

    public static bool IsIdentifierPart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$';

    public static List<Token> Tokenize(string source)
    {
        var tokens = new List<Token>();
        var i = 0;
        while (true)
        {
            i = SkipBlanks(source, i);
            if (i >= source.Length)
            {
                tokens.Add(new Token(TokenKind.End, "", new Location(source.Length, source.Length)));
                return tokens;
            }

            var start = i;
            var c = source[i];
            // Keywords come out as plain identifiers; the parser tells them apart by their text.
            if (IsIdentifierStart(c))
            {
                while (i < source.Length && IsIdentifierPart(source[i]))
                    i++;
                tokens.Add(new Token(TokenKind.Identifier, source[start..i], new Location(start, i)));
            }
            else if (char.IsDigit(c))
            {
                while (i < source.Length && char.IsDigit(source[i]))
                    i++;
                // A dot joins the number only when a digit follows it, so "1.5" is one number,
                // while "1.x" is 1, ".", x.
                if (i + 1 < source.Length && source[i] == '.' && char.IsDigit(source[i + 1]))
                {
                    i++;
                    while (i < source.Length && char.IsDigit(source[i]))
                        i++;
                }

                tokens.Add(new Token(TokenKind.Number, source[start..i], new Location(start, i)));
            }
            else if (c is '\'' or '"')
            {
                // ReadText moves i past the closing quote, so the location covers both quotes
                // while Text holds the decoded content.
                tokens.Add(new Token(TokenKind.Text, ReadText(source, ref i), new Location(start, i)));
            }
            else
            {
                var symbol = Symbols.FirstOrDefault(s => string.CompareOrdinal(source, i, s, 0, s.Length) == 0)
                    ?? throw new ParseException($"Unexpected character '{c}'", new Location(i, i + 1));
                i += symbol.Length;
                tokens.Add(new Token(TokenKind.Symbol, symbol, new Location(start, i)));
            }
        }
    }

    /// <summary>
    /// Only digits and a decimal point are allowed, which matches the number form above. The
    /// invariant culture makes "." the decimal point on every system.
    /// </summary>
    public static decimal ParseNumber(Token token) => decimal.Parse(token.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);

    private static int SkipBlanks(string source, int i)
    {
        while (i < source.Length)
        {
            if (char.IsWhiteSpace(source[i]))
                i++;
            else if (source.AsSpan(i).StartsWith("//"))
                i = source.IndexOf('\n', i) is var end and >= 0 ? end + 1 : source.Length;
            else if (source.AsSpan(i).StartsWith("/*"))
            {
                var end = source.IndexOf("*/", i + 2, StringComparison.Ordinal);
                if (end < 0)
                    throw new ParseException("Unterminated comment", new Location(i, source.Length));
                i = end + 2;
            }
            else
                break;
        }

        return i;
    }

    /// <summary>
    /// Reads a literal in single or double quotes; a backslash escapes the next character, with
    /// <c>\n</c>, <c>\r</c> and <c>\t</c> standing for line feed, carriage return and tab.
    /// </summary>
    private static string ReadText(string source, ref int i)
    {
        var start = i;
        // Only the opening quote character closes the literal, so the other kind can appear
        // unescaped, as in 'say "hi"'.
        var quote = source[i++];
        var sb = new StringBuilder();
        while (i < source.Length && source[i] != quote)
        {
            var c = source[i++];
            // A backslash as the last character is kept as it is, and the loop then ends without a
            // closing quote, which throws.
            if (c == '\\' && i < source.Length)
            {
                c = source[i++];
                // Any other escaped character stands for itself, so \' gives a quote and \\ a
                // backslash.
                c = c switch { 'n' => '\n', 'r' => '\r', 't' => '\t', _ => c };
            }

            sb.Append(c);
        }

        if (i >= source.Length)
            throw new ParseException("Unterminated text", new Location(start, source.Length));
        i++;
        return sb.ToString();
    }
}
