/*
 * Turns values into SQL Server literal text chosen by a column's type name, and turns values read
 * elsewhere back into the CLR types of DbContext key properties. ToDatabaseType matches the type
 * name regardless of letter case. It either returns a formatted literal or throws
 * InvalidCastException when the value cannot be parsed for that type. ToDbContextKeyValue handles
 * special pairs such as long to bool or string to Guid before falling back to Convert.ChangeType,
 * and wraps every failure in DataConversionException.
 */
using System.Globalization;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

/// <summary>
/// Converts values into fragments that are pasted directly into SQL text; strings come back quoted
/// and escaped, integers come back as CLR values, and floating and decimal values as invariant text.
/// </summary>
public class SqlServerDbTypeConverter : IDatabaseTypeConverter
{
    public object ToDatabaseType(object value, string targetType)
    {
        if (value == null || value == DBNull.Value)
        {
            // Null and DBNull become the unquoted SQL keyword NULL, so the result can go straight
            // into a VALUES list.
            return "NULL";
        }

        switch (targetType.ToLower())
        {
            case "uniqueidentifier":
            {
                if (Guid.TryParse(value.ToString(), out var guid))
                {
                    // Parsing accepts any format Guid.TryParse knows. The output is always the
                    // hyphenated form in upper case inside single quotes.
                    return $"'{guid.ToString().ToUpper()}'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to GUID.");
            }

            case "nvarchar":
            case "varchar":
            case "text":
            case "char":
            case "nchar":
                // For example, O'Brien becomes 'O''Brien'.
                return $"'{value.ToString().Replace("'", "''")}'"; // Escape single quotes
            // Integer types come back as boxed CLR numbers rather than text. A value outside the
            // target range fails TryParse and throws; for example, 300 throws for tinyint.
            case "int":
            {
                if (int.TryParse(value.ToString(), out int intValue))
                {
                    return intValue;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to int.");
            }
            case "bigint":
            {
                if (long.TryParse(value.ToString(), out long bigIntValue))
                {
                    return bigIntValue;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to bigint.");
            }
            case "smallint":
            {
                if (short.TryParse(value.ToString(), out short smallIntValue))
                {
                    return smallIntValue;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to smallint.");
            }
            case "tinyint":
            {
                if (byte.TryParse(value.ToString(), out byte tinyIntValue))
                {
                    return tinyIntValue;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to tinyint.");
            }
            case "bit":
            {
                // bool.TryParse accepts True or False in any letter case, so a bool value or the
                // text true gives 1. After that only the exact texts 0 and 1 are accepted, and
                // anything else, such as 2, throws.
                if (bool.TryParse(value.ToString(), out var boolValue))
                {
                    return boolValue ? 1 : 0;
                }

                if (value.ToString() == "0")
                {
                    return 0;
                }

                if (value.ToString() == "1")
                {
                    return 1;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to bit.");
            }
            case "time":
            {
                // The format has no days part, so 1.02:03:04 is written as '02:03:04.0000000'.
                if (TimeSpan.TryParse(value.ToString(), out TimeSpan timeSpanValue))
                {
                    // Format the TimeSpan value to 'hh:mm:ss.fffffff'
                    return $"'{timeSpanValue:hh\\:mm\\:ss\\.fffffff}'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to time.");
            }
            case "datetime":
            case "datetime2":
            case "smalldatetime":
            {
                // DateTime.TryParse follows the current culture. The output keeps whole seconds
                // only, so any fraction of a second is dropped.
                if (DateTime.TryParse(value.ToString(), out DateTime dateTimeValue))
                {
                    // Format as 'YYYY-MM-DD HH:mm:ss'
                    return $"'{dateTimeValue:yyyy-MM-dd HH:mm:ss}'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to datetime.");
            }
            case "float":
            {
                if (double.TryParse(value.ToString(), out double floatValue))
                {
                    // Formatted with the invariant culture, so a decimal comma never appears.
                    return floatValue.ToString(CultureInfo.InvariantCulture);
                }

                throw new InvalidCastException($"Cannot convert '{value}' to float.");
            }
            case "real":
            {
                if (float.TryParse(value.ToString(), out float realValue))
                {
                    // The result is quoted text, unlike the unquoted float and decimal results.
                    return $"'{realValue.ToString(CultureInfo.InvariantCulture)}'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to real.");
            }
            case "decimal":
            case "money":
            case "smallmoney":
            {
                if (decimal.TryParse(value.ToString(), out decimal decimalValue))
                {
                    return decimalValue.ToString(CultureInfo.InvariantCulture);
                }

                throw new InvalidCastException($"Cannot convert '{value}' to decimal.");
            }
            case "image":
            case "binary":
            case "varbinary":
                // Only a byte array is accepted. Convert.ToHexString writes upper-case digits, so
                // bytes 0x0A and 0xFF become 0x0AFF.
                if (value is byte[] binaryValue)
                {
                    // The byte array is returned as a hexadecimal binary literal, 0x....
                    return "0x" + Convert.ToHexString(binaryValue);
                }

                throw new InvalidCastException($"Cannot convert '{value}' to binary types.");
            case "xml":
                return $"'{value.ToString().Replace("'", "''")}'"; // Escape single quotes
            // An unknown type name keeps numeric CLR values as they are and quotes everything
            // else, so a bool true becomes 'True'.
            default:
                // Numbers map directly; any other value is written as an escaped string literal
                return value switch
                {
                    sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal => value,
                    _ => $"'{value.ToString().Replace("'", "''")}'"
                };
        }
    }

    public object ToDbContextKeyValue(object sourceValue, Type targetType)
    {
        try
        {
            // A null source returns null even when the target type is not nullable.
            if (sourceValue == null)
            {
                return null;
            }

            // A long maps to bool with nonzero meaning true. A long maps to int through
            // Convert.ToInt32, which throws OverflowException beyond the int range; that exception
            // is wrapped below.
            if (targetType == typeof(bool) && sourceValue is long)
            {
                return (long)sourceValue != 0;
            }

            if (targetType == typeof(int) && sourceValue is long)
            {
                return Convert.ToInt32(sourceValue);
            }

            if (targetType == typeof(Guid) && sourceValue is string)
            {
                if (Guid.TryParse(sourceValue.ToString(), out var guidValue))
                {
                    return guidValue;
                }
                else
                {
                    throw new Exception($"Failed to convert string to Guid: {sourceValue}");
                }
            }

            // The nullable Guid and DateTime cases return null for text that does not parse, while
            // the non-nullable cases throw.
            if (targetType == typeof(Guid?) && sourceValue is string)
            {
                if (Guid.TryParse(sourceValue.ToString(), out var guidValue))
                {
                    return guidValue;
                }
                else
                {
                    return null;
                }
            }

            if (targetType == typeof(DateTime) && sourceValue is string)
            {
                if (DateTime.TryParse(sourceValue.ToString(), out var dateValue))
                {
                    return dateValue;
                }
                else
                {
                    throw new Exception($"Failed to convert string to DateTime: {sourceValue}");
                }
            }

            if (targetType == typeof(DateTime?) && sourceValue is string)
            {
                if (DateTime.TryParse(sourceValue.ToString(), out var dateValue))
                {
                    return dateValue;
                }
                else
                {
                    return null;
                }
            }

            // When the text does not parse as a TimeSpan, this check fails and control falls to
            // Convert.ChangeType. That cannot turn a string into a TimeSpan, so the call ends in
            // DataConversionException.
            if (targetType == typeof(TimeSpan) && sourceValue is string && TimeSpan.TryParse(sourceValue.ToString(), out var timeSpanValue))
            {
                return timeSpanValue;
            }

            if (targetType.IsEnum)
            {
                // Enum.Parse accepts a member name or its numeric text, compared case-sensitively.
                return Enum.Parse(targetType, sourceValue.ToString());
            }

            // Nullable targets are unwrapped first, so a long 5 for an int? key becomes int 5.
            return Convert.ChangeType(sourceValue, Nullable.GetUnderlyingType(targetType) ?? targetType);
        }
        catch (Exception e)
        {
            // The exceptions thrown inside the try above are caught here too and become the inner
            // exception.
            throw new Exceptions.DataConversionException("Failed to convert data", e);
        }
    }
}
