using System.Globalization;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// Reads values as other kinds where that has one clear meaning.
/// </summary>
public static class Coerce
{
    /// <summary>
    /// Text as it is; numbers in invariant culture, booleans as <c>true</c> or <c>false</c> and
    /// date-times in ISO 8601. Other values have no text.
    /// </summary>
    public static bool AsText(Value value, out string text)
    {
        text = value switch
        {
            TextValue t => t.Text,
            NumberValue n => n.Number.ToString(CultureInfo.InvariantCulture),
            BooleanValue b => b.Boolean ? "true" : "false",
            DateTimeValue d => d.DateTime.ToString("o", CultureInfo.InvariantCulture),
            _ => null
        };
        return text is not null;
    }

    /// <summary>
    /// Booleans, and the texts <c>true</c> and <c>false</c> in any case.
    /// </summary>
    public static bool AsBoolean(Value value, out bool boolean)
    {
        if (value is BooleanValue b)
        {
            boolean = b.Boolean;
            return true;
        }

        boolean = false;
        return value is TextValue t && bool.TryParse(t.Text, out boolean);
    }

    /// <summary>
    /// Date-times, and texts in ISO 8601.
    /// </summary>
    public static bool AsDateTime(Value value, out DateTimeOffset dateTime)
    {
        if (value is DateTimeValue d)
        {
            dateTime = d.DateTime;
            return true;
        }

        dateTime = default;
        return value is TextValue t
            && DateTimeOffset.TryParse(t.Text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime);
    }

    public static Maybe<bool> ToBoolean(Value value) => AsBoolean(value, out var boolean) ? boolean : Maybe.None;
}
