/*
 * Repairs partly typed time text so it follows a time format with two-digit hours and minutes. The
 * constructor widens a single H/h or m specifier to two characters and picks 24-hour or 12-hour
 * limits. FixToFormat then walks the format and the input together. It hands each hour, minute or
 * designator field to its repair method and copies literal characters, and each method returns the
 * next input position.
 */
using System.Text;

namespace ElbeRix.Flow.Client.SharedWebComponents.Helpers.TimeFormat;

public class DoubleDigitTimeFormatter
{
    public DoubleDigitTimeFormatter(string format, string am, string pm)
    {
        // Any capital H selects the 24-hour limits; otherwise h and the 12-hour limits are used.
        var withBigH = format.Contains('H');
        var hourChar = withBigH ? 'H' : 'h';
        var singleCharHour = format.Count(c => c == hourChar) == 1;
        // Widening keeps the two-character steps in FixToFormat aligned, e.g. "H:mm" becomes
        // "HH:mm" and "h:m tt" becomes "hh:mm tt".
        if (singleCharHour)
        {
            format = format.Insert(format.IndexOf(hourChar), hourChar.ToString());
        }
        var singleCharMinute = format.Count(c => c == 'm') == 1;
        if (singleCharMinute)
        {
            format = format.Insert(format.IndexOf('m'), "m");
        }
        _format = format;
        _am = am;
        _pm = pm;
        // A lone first digit at or below this value can still start a valid two-digit hour, so it
        // is kept as typed: 24-hour keeps "2", 12-hour keeps "1".
        _maxIndeterminateHourDigit = withBigH ? '2' : '1';
        _minHourValue = withBigH ? 0 : 1;
        _maxHourValue = withBigH ? 23 : 12;
    }

    private readonly string _format;
    private readonly string _am;
    private readonly string _pm;
    private readonly char _maxIndeterminateHourDigit;
    private readonly int _maxHourValue;
    private readonly int _minHourValue;
    
    /// <summary>
    /// Output stops once the input is used up, so trailing literals are not added: with "HH:mm",
    /// "1230" gives "12:30", but "12" gives just "12".
    /// </summary>
    public string FixToFormat(ReadOnlySpan<char> incorrectString)
    {
        var stringBuilder = new StringBuilder();
        int formatIndex = 0;
        int inputIndex = 0;
        for (; formatIndex < _format.Length; )
        {
            if (inputIndex >= incorrectString.Length)
                break;
            (inputIndex, formatIndex) = _format[formatIndex] switch
            {
                'H' or 'h' => (AppendFixToHour(stringBuilder, incorrectString, inputIndex), formatIndex+2),
                'm' => (AppendFixToMinute(stringBuilder, incorrectString, inputIndex), formatIndex+2),
                't' => (AppendAmPmFix(stringBuilder, incorrectString, inputIndex), formatIndex+2),
                _ => (AppendFormatChar(stringBuilder, _format[formatIndex], incorrectString, inputIndex), formatIndex+1)
            };
        }
        return stringBuilder.ToString();
    }

    private int AppendFixToHour(StringBuilder stringBuilder, ReadOnlySpan<char> incorrectString, int inputIndex)
    {
        var candidate = incorrectString.Slice(inputIndex, Math.Min(2, incorrectString.Length-inputIndex));
        var fix = GetFixForNumber(candidate, _maxIndeterminateHourDigit, _minHourValue, _maxHourValue);
        stringBuilder.Append(fix);
        // A one-character or empty fix means the field is incomplete or unusable, so the index
        // jumps to the end and the loop stops; a 12-hour "00" clamps to "1" and also ends here.
        return fix.Length > 1 ? inputIndex + candidate.Length : incorrectString.Length;
    }

    private static int AppendFixToMinute(StringBuilder stringBuilder, ReadOnlySpan<char> incorrectString, int inputIndex)
    {
        var candidate = incorrectString.Slice(inputIndex, Math.Min(2, incorrectString.Length-inputIndex));
        var fix = GetFixForNumber(candidate, '5', 0, 59);
        stringBuilder.Append(fix);
        return fix.Length > 1 ? inputIndex + candidate.Length : incorrectString.Length;
    }
    
    /// <summary>
    /// Returns the repaired digits of one field: empty for a non-digit start or unparsable text,
    /// the input itself when in range, otherwise the value clamped to min..max.
    /// </summary>
    private static ReadOnlySpan<char> GetFixForNumber(ReadOnlySpan<char> candidate, char maxIndeterminateDigit, int min, int max)
    {
        if (candidate.Length == 1)
        {
            if (!char.IsDigit(candidate[0]))
                return Array.Empty<char>();
            if (candidate[0] <= maxIndeterminateDigit)
                return candidate;
            // A digit too large to start a two-digit value is zero-padded, e.g. minute "7" becomes
            // "07".
            return "0" + candidate[0];
        }
        // A digit followed by a separator, such as "5:", is read as "05".
        if (char.IsDigit(candidate[0]) && !char.IsDigit(candidate[1]))
            candidate = "0" + candidate[0];
        if (!int.TryParse(candidate, out var number))
            return Array.Empty<char>();
        if (number >= min && number <= max)
            return candidate;
        // Out-of-range values are clamped, e.g. minute "75" becomes "59" and 24-hour "25" becomes
        // "23".
        return Math.Clamp(number, min, max).ToString();
    }

    private int AppendAmPmFix(StringBuilder stringBuilder, ReadOnlySpan<char> incorrectString, int inputIndex)
    {
        var candidate = incorrectString[inputIndex..];
        var textLengthToMatch = Math.Min(Math.Max(_am.Length, _pm.Length),
            candidate.Length);
        var stringToMatch = candidate.Slice(0, textLengthToMatch);
        var amMatch = GetClosestMatchFromStart(stringToMatch, _am);
        var pmMatch = GetClosestMatchFromStart(stringToMatch, _pm);
        // On a tie, such as a shared prefix or no match at all, only the typed matching part is
        // kept; otherwise the closer designator is written in full.
        if (amMatch == pmMatch)
            stringBuilder.Append(stringToMatch.Slice(0, amMatch));
        else
            stringBuilder.Append(amMatch > pmMatch ? _am : _pm);
        // Gives the input length when nothing matched at input position zero, which ends the loop;
        // otherwise gives the larger match count.
        return inputIndex + amMatch == 0 && amMatch == pmMatch ? incorrectString.Length : Math.Max(amMatch, pmMatch);
    }

    /// <summary>
    /// Counts the leading characters that agree, ignoring case, and stops at the first difference
    /// or at the end of either text.
    /// </summary>
    private static int GetClosestMatchFromStart(ReadOnlySpan<char> candidate, ReadOnlySpan<char> textToMatch)
    {
        var matchCounter = 0;
        for (var i = 0; i < textToMatch.Length; i++)
        {
            if (i >= candidate.Length || char.ToLowerInvariant(candidate[i]) != char.ToLowerInvariant(textToMatch[i])) 
                break;
            matchCounter++;
        }

        return matchCounter;
    }
    
    private static int AppendFormatChar(StringBuilder stringBuilder, char c, ReadOnlySpan<char> incorrectString, int inputIndex)
    {
        stringBuilder.Append(c);
        // The literal is always written, but an input character is consumed only when it equals
        // that literal, so missing separators get inserted.
        return incorrectString[inputIndex] != c ? inputIndex : inputIndex+1;
    }
}
