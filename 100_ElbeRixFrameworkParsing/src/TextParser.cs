#nullable enable

using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace ElbeRix;

/// <summary>
/// Forward-only cursor over a string; Position stays within 0 to Text.Length and reads past either
/// end return '\0'.
/// </summary>
[ExcludeFromCodeCoverage]
public class TextParser
{
    private const char NullChar = '\0';
    /// <summary>
    /// Uppercased copy kept in step with Text so PeekFor can match case-insensitively by index
    /// without converting on each call.
    /// </summary>
    private       string _upperText = string.Empty;

    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="text">full text to be parsed</param>
    public TextParser(string text)
    {
        Reset(text);
    }

    /// <summary>
    ///     Copy constructor: same text and position, moved independently afterwards
    /// </summary>
    /// <param name="other">parser to copy</param>
    public TextParser(TextParser other)
    {
        Text = other.Text;
        _upperText = other._upperText;
        Position = other.Position;
    }

    public string Text { get; private set; } = string.Empty;

    public int Position { get; private set; }

    public int Remaining => Text.Length - Position;

    /// <summary>
    /// Returns the first match starting at or after Position, not necessarily at Position; an empty
    /// string means no match. Position is not moved.
    /// </summary>
    public string Match(Regex regex)
    {
        return regex.Match(Text, Position).Value;
    }

    /// <summary>
    /// Like Match, this finds a match anywhere from Position onward, not only one anchored at
    /// Position.
    /// </summary>
    public bool IsMatch(Regex regex)
    {
        return regex.IsMatch(Text, Position);
    }

    /// <summary>
    ///     Reset to beginning of current text
    /// </summary>
    public void Reset()
    {
        Position = 0;
    }

    /// <summary>
    ///     Reset with new text
    /// </summary>
    /// <param name="text">full text to be parsed</param>
    public void Reset(string? text)
    {
        Text = text ?? string.Empty;
        // PeekFor indexes this copy at the same positions as Text; the invariant culture keeps
        // keywords such as IN matching in any culture.
        _upperText = Text.ToUpperInvariant();
        Position = 0;
    }

    /// <summary>
    ///     Whether the position is at the end of the text
    /// </summary>
    public bool EndOfText => Position >= Text.Length;

    /// <summary>
    ///     Peek at current character
    /// </summary>
    /// <returns>the character itself or null terminator</returns>
    public char Peek()
    {
        return Peek(0);
    }

    /// <summary>
    ///     Peek ahead a character
    /// </summary>
    /// <param name="ahead">offset of the character to return from the current position</param>
    /// <returns>character or null terminator</returns>
    public char Peek(int ahead)
    {
        var i = Position + ahead;

        // Out-of-range offsets in either direction give '\0', so a real '\0' in the text cannot be
        // told apart from the end.
        return i < Text.Length && i >= 0 ? Text[i] : NullChar;
    }

    /// <summary>
    ///     Peek and return the first matching string
    /// </summary>
    /// <param name="values">strings to search for</param>
    /// <returns>first found string</returns>
    public string? PeekFirst(IEnumerable<string> values)
    {
        // Order matters: the first value that matches wins, so list longer candidates before their
        // prefixes. Candidates must be uppercase to match.
        foreach (var value in values)
        {
            if (PeekFor(value, true))
            {
                return value;
            }
        }

        return null;
    }

    /// <summary>
    ///     Peek for string
    /// </summary>
    /// <param name="length">characters to peek for</param>
    /// <returns>string of length</returns>
    public string PeekString(int length)
    {
        // Positions past the end fill with '\0', so the result is always exactly length
        // characters.
        var next = new char[length];

        for (var i = 0; i < length; i++)
        {
            next[i] = Peek(i);
        }

        return new string(next);
    }

    /// <summary>
    ///     Peek for string
    /// </summary>
    /// <param name="str">string to peek for</param>
    /// <param name="expectUpper">does string have to be upper or is either case fine</param>
    /// <returns>found or not</returns>
    public bool PeekFor(string str, bool expectUpper = false)
    {
        // would go past end
        if (str.Length + Position > Text.Length)
        {
            return false;
        }

        for (var i = 0; i < str.Length; i++)
        {
            var index = Position + i;

            // With expectUpper, str is compared against the uppercased text, so str itself must be
            // uppercase; e.g. "AND" matches "and", but "and" never matches.
            if ((expectUpper ? _upperText[index] : Text[index]) != str[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    ///     Extract string from start index to end of text
    /// </summary>
    /// <param name="start">index to start extracting from</param>
    /// <returns>string from start index to end of text</returns>
    public string Extract(int start)
    {
        return Extract(start, Text.Length);
    }

    /// <summary>
    ///     Extract string from to
    /// </summary>
    /// <param name="start">index to start extracting from</param>
    /// <param name="end">index of end of string</param>
    /// <returns>requested string</returns>
    public string Extract(int start, int end)
    {
        // end is an exclusive index, not a length; e.g. Extract(2, 5) returns three characters.
        return Text.Substring(start, end - start);
    }

    /// <summary>
    ///     Move ahead one character
    /// </summary>
    public void MoveAhead()
    {
        MoveAhead(1);
    }

    /// <summary>
    ///     Move ahead so many characters
    /// </summary>
    /// <param name="ahead">characters to move ahead</param>
    public void MoveAhead(int ahead)
    {
        // Clamped at the end so Position never exceeds Text.Length; a negative ahead moves back
        // and is not clamped at 0.
        Position = Math.Min(Position + ahead, Text.Length);
    }

    /// <summary>
    ///     Move to string. Moves to end of text if can't be found
    /// </summary>
    /// <param name="s">string to find</param>
    /// <param name="ignoreCase">ignore case for searching. Move position to index of found string</param>
    public void MoveTo(string s, bool ignoreCase = false)
    {
        Position = Text.IndexOf(
            s,
            Position,
            ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);

        // IndexOf returns -1 when not found; jumping to the end keeps Position valid. An empty s
        // matches at the current Position.
        if (Position < 0)
        {
            Position = Text.Length;
        }
    }

    /// <summary>
    ///     Move to function, moves to end of text. Will stop at char's index, not continue through the char
    /// </summary>
    /// <param name="c">char to find</param>
    public void MoveTo(char c)
    {
        Position = Text.IndexOf(c, Position);

        if (Position < 0)
        {
            Position = Text.Length;
        }
    }

    /// <summary>
    ///     Move to any of the chars. Moves to end of text
    /// </summary>
    /// <param name="chars">array of chars to look for</param>
    public void MoveTo(char[] chars)
    {
        Position = Text.IndexOfAny(chars, Position);

        if (Position < 0)
        {
            Position = Text.Length;
        }
    }

    /// <summary>
    ///     Move ahead past any matching characters in the array
    /// </summary>
    /// <param name="chars">array of chars to skip over</param>
    public void MovePast(char[] chars)
    {
        // Terminates at the end of text because Peek then returns '\0', unless chars contains
        // '\0'.
        while (IsInArray(Peek(), chars))
        {
            MoveAhead();
        }
    }

    /// <summary>
    ///     Is a character in the array
    /// </summary>
    /// <param name="c">character to test</param>
    /// <param name="chars">characters to find</param>
    /// <returns>is char in the char array</returns>
    protected static bool IsInArray(char c, char[] chars)
    {
        foreach (var match in chars)
        {
            if (c == match)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     Move position to end of line
    /// </summary>
    public void MoveToEndOfLine()
    {
        var next = Peek();

        while (next != '\r' && next != '\n' && !EndOfText)
        {
            MoveAhead();
            next = Peek();
        }
    }

    /// <summary>
    ///     Move ahead past all whitespace
    /// </summary>
    public void MovePastWhitespace()
    {
        // Stops at the end of text because '\0' is not whitespace.
        while (char.IsWhiteSpace(Peek()))
        {
            MoveAhead();
        }
    }

    /// <summary>
    ///     Is there enough text left to currently be past eof
    /// </summary>
    /// <param name="ahead">If you needed to move ahead some characters, is that past eof</param>
    /// <returns>Moving ahead will exit string</returns>
    public bool IsPastEof(int ahead = 0)
    {
        // True when the position ahead is at or past the end, so IsPastEof(0) is true exactly at
        // EndOfText.
        return Position + ahead >= Text.Length;
    }
}
