/*
 * Converts values read from a source database for a PostgreSQL target. ToDatabaseType picks a
 * literal form from the column's PostgreSQL type name for splicing into an INSERT statement and
 * raises InvalidCastException on unparsable input. ToDbContextKeyValue instead produces the CLR
 * type an EF Core key property expects.
 */
using Elberix.Connector.Service.Core.Areas.Management.Database.Exceptions;
using System;
using System.Globalization;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;

public class PostgresDbTypeConverter : IDatabaseTypeConverter
{
    /// <summary>
    /// Returns either a string holding a complete SQL literal, quoted where needed, or a boxed
    /// number whose ToString text is itself valid SQL; null and DBNull become the bare keyword
    /// NULL.
    /// </summary>
    public object ToDatabaseType(object value, string targetType)
    {
        if (value == null || value == DBNull.Value)
        {
            return "NULL";
        }

        // Normalizing lets information_schema names match the cases below: "Double Precision "
        // becomes "doubleprecision", and "character varying" becomes "charactervarying", which the
        // next check turns into varchar.
        targetType = targetType
        .ToLower()
        .Trim()
        .Replace(" ", "");

        if (targetType.EndsWith("varying"))
        {
            targetType = "varchar";
        }

        switch (targetType.ToLower())  // PostgreSQL is case-insensitive, but types are suggested in lowercase
        {
            case "uuid":
                // Parsing first means only a well-formed GUID is emitted, written in its lowercase
                // hyphenated form inside single quotes.
                if (Guid.TryParse(value.ToString(), out Guid guidValue))
                {
                    return $"'{guidValue}'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to UUID.");

            case "text":
            case "char":
            case "varchar":
            case "bpchar":
                // Single quotes are doubled, so O'Brien becomes 'O''Brien'; nothing else is
                // escaped.
                return "'" + value.ToString().Replace("'", "''") + "'";

            case "int4":
            case "integer":
            case "int":
                // Parses the text form, so a long 42 from SQLite returns the int 42, while "4.0"
                // or a value beyond the int range throws.
                if (int.TryParse(value.ToString(), out int intVal))
                {
                    return intVal;
                }
                throw new InvalidCastException($"Cannot convert '{value}' to integer.");

            case "int8":
            case "bigint":
                if (long.TryParse(value.ToString(), out long longVal))
                {
                    return longVal;
                }
                throw new InvalidCastException($"Cannot convert '{value}' to bigint.");

            case "int2":
            case "smallint":
                if (short.TryParse(value.ToString(), out short shortVal))
                {
                    return shortVal;
                }
                throw new InvalidCastException($"Cannot convert '{value}' to smallint.");

            case "bool":
            case "boolean":
                // "true" or "false" in any letter case; SQLite keeps a boolean as the integer 0 or 1
                // (any nonzero value is true).
                if (value is long longBoolVal)
                {
                    return longBoolVal != 0 ? "TRUE" : "FALSE";
                }
                // Only a boxed long counts as numeric above; an int 1 reaches this text parse,
                // where "1" is rejected and the cast fails.
                if (bool.TryParse(value.ToString(), out bool boolVal))
                {
                    return boolVal ? "TRUE" : "FALSE";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to boolean.");

            case "interval":
                // A TimeSpan, or its text as SQLite keeps it. For example, 1 day 2 h 3
                // min 4 s 5 ms gives '1 days 2 hours 3 minutes 4 seconds 5 milliseconds', and zero
                // gives '0 seconds'.
                if (value is TimeSpan timeSpanVal || TimeSpan.TryParse(value.ToString(), CultureInfo.InvariantCulture, out timeSpanVal))
                {
                    string intervalString = timeSpanVal.TotalMilliseconds == 0
                        ? "0 seconds"
                        : $"{timeSpanVal.Days} days {timeSpanVal.Hours} hours {timeSpanVal.Minutes} minutes {timeSpanVal.Seconds} seconds {timeSpanVal.Milliseconds} milliseconds".Trim();
                    return $"'{intervalString}'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to interval.");
            case "date":
            case "timestamp":
                // Parsed with the current culture and written without fractional seconds or zone,
                // so a time of 13:45:30.789 is written as 13:45:30; the DateTime Kind is ignored.
                if (DateTime.TryParse(value.ToString(), out DateTime dateVal))
                {
                    return $"'{dateVal:yyyy-MM-dd HH:mm:ss}'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to timestamp/date.");
            
            case "timestamptz":
            case "timestampwithtimezone":
                // A DateTime is used as is; text containing an offset or Z parses to a local-kind
                // value, which the next step turns back into UTC.
                if (value is DateTime timestamptzVal || DateTime.TryParse(value.ToString(), out timestamptzVal))
                {
                    if (timestamptzVal.Kind == DateTimeKind.Unspecified || timestamptzVal.Kind == DateTimeKind.Local)
                    {
                        // Unspecified and local values are treated as local time and converted to UTC
                        timestamptzVal = TimeZoneInfo.ConvertTimeToUtc(timestamptzVal);
                    }

                    if (timestamptzVal.Kind != DateTimeKind.Utc)
                    {
                        throw new InvalidCastException($"Cannot convert '{value}' to timestamp with time zone. Only UTC DateTime is supported.");
                    }
                    // The trailing Z is not a format specifier, so it is written literally to mark
                    // UTC; fractional seconds are dropped.
                    return $"'{timestamptzVal:yyyy-MM-dd HH:mm:ssZ}'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to timestamp with time zone.");

            case "float8":
            case "doubleprecision":
                if (double.TryParse(value.ToString(), out double doubleVal))
                {
                    // Unquoted and culture-invariant, so 1.5 is written as 1.5 even where the
                    // current culture uses a decimal comma; the parse itself uses the current
                    // culture.
                    return doubleVal.ToString(CultureInfo.InvariantCulture);
                }
                throw new InvalidCastException($"Cannot convert '{value}' to double precision.");

            case "real":
            case "float4":
                if (float.TryParse(value.ToString(), out float floatVal))
                {
                    return $"'{floatVal.ToString(CultureInfo.InvariantCulture)}'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to real.");

            case "numeric":
            case "decimal":
                if (decimal.TryParse(value.ToString(), out decimal decimalVal))
                {
                    return decimalVal.ToString(CultureInfo.InvariantCulture);
                }
                throw new InvalidCastException($"Cannot convert '{value}' to numeric/decimal.");

            case "bytea":
                if (value is byte[] bytes)
                {
                    // Written in PostgreSQL's hex bytea input form: bytes 0x0A and 0xFF give
                    // '\x0AFF'; only a byte array is accepted, so a hex or base64 string throws.
                    return "'\\x" + BitConverter.ToString(bytes).Replace("-", "") + "'";
                }
                throw new InvalidCastException($"Cannot convert '{value}' to bytea.");

            case "json":
            case "jsonb":
                // This assumes the value is a valid JSON string.
                return "'" + value.ToString().Replace("'", "''") + "'";

            // Strings of unlisted types are quoted and escaped like text; any other value is
            // returned unchanged, so its own ToString text ends up in the statement.
            default:
                // For unknown target types.
                if (value is string)
                {
                    return "'" + value.ToString().Replace("'", "''") + "'";
                }
                return value;
        }
    }

    /// <summary>
    /// Returns null for null input, otherwise tries the specific cases below in order before
    /// Convert.ChangeType; every exception inside, including the plain ones thrown below, leaves as
    /// DataConversionException with the original inside.
    /// </summary>
    public object ToDbContextKeyValue(object sourceValue, Type targetType)
    {
        try
        {
            if (sourceValue == null)
            {
                return null;
            }

            // Handling the boolean conversions
            if (targetType == typeof(bool) && sourceValue is long longVal)
            {
                return longVal != 0;
            }

            // Converting to specific integer type if needed
            if (targetType == typeof(int) && sourceValue is long)
            {
                // Convert.ToInt32 throws OverflowException beyond the int range, which the catch
                // wraps.
                return Convert.ToInt32(sourceValue);
            }

            if (targetType == typeof(Guid) && sourceValue is string stringVal)
            {
                if (Guid.TryParse(stringVal, out Guid converted))
                {
                    return converted;
                }
                throw new Exception($"Failed to convert string to Guid: {stringVal}");
            }

            if (targetType == typeof(Guid?) && sourceValue is string stringVal2)
            {
                if (Guid.TryParse(stringVal2, out Guid converted))
                {
                    return converted;
                }
                return null;
            }

            if (targetType == typeof(DateTime) && sourceValue is DateTime dateTimeVal)
            {
                // An unspecified Kind is relabelled as UTC without shifting the clock value; Local
                // and Utc values pass through unchanged.
                dateTimeVal = dateTimeVal.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dateTimeVal, DateTimeKind.Utc) : dateTimeVal;
                return dateTimeVal;
            }

            if (targetType == typeof(DateTime) && sourceValue is string stringVal3)
            {
                if (DateTime.TryParse(stringVal3, out DateTime converted))
                {
                    return converted;
                }
                throw new Exception($"Failed to convert string to DateTime: {stringVal3}");
            }

            if (targetType == typeof(DateTime?) && sourceValue is string stringVal4)
            {
                if (DateTime.TryParse(stringVal4, out DateTime converted))
                {
                    return converted;
                }
                return null;
            }

            // If the text does not parse, control falls through to Convert.ChangeType, which
            // cannot turn a string into a TimeSpan, so the call ends in DataConversionException.
            if (targetType == typeof(TimeSpan) && sourceValue is string stringVal5 && TimeSpan.TryParse(stringVal5, out TimeSpan converted5))
            {
                return converted5;
            }

            if (targetType.IsEnum)
            {
                // Parses the value's text, so a long 2 selects the member numbered 2 and a string
                // must match a member name with the same letter case; a Nullable enum is not
                // IsEnum and goes to the fallback.
                return Enum.Parse(targetType, sourceValue.ToString());
            }

            // Fall back to a standard conversion for other cases.
            return Convert.ChangeType(sourceValue, Nullable.GetUnderlyingType(targetType) ?? targetType);
        }
        catch (Exception ex)
        {
            throw new DataConversionException("Failed to convert data", ex);
        }
    }
}
