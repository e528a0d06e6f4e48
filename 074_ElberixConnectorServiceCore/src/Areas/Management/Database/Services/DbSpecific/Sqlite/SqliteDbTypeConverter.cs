using System.Globalization;
using Elberix.Connector.Service.Core.Areas.Management.Database.Exceptions;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;

public class SqliteDbTypeConverter : IDatabaseTypeConverter
{
    /// <summary>
    /// Returns SQL literal text for interpolation into INSERT statements. Strings come back already
    /// quoted, and null becomes the bare word NULL.
    /// </summary>
    public object ToDatabaseType(object value, string targetType)
    {
        if (value is null || value == DBNull.Value)
        {
            return "NULL";
        }

        switch (targetType.ToLower())
        {
            case "text":
                // Schema compare apparently doesn't like GUIDs
                if (Guid.TryParse(value.ToString(), out Guid guidValue))
                {
                    // GUIDs are written in upper case, so the same value always produces the same
                    // text.
                    return "'" + guidValue.ToString().ToUpper() + "'";
                }
                // Single quotes are doubled to escape them inside the SQL string literal.
                return "'" + value.ToString()!.Replace("'", "''") + "'";

            case "integer":
                if (value is bool boolVal)
                {
                    return boolVal ? 1 : 0;
                }

                if (long.TryParse(value.ToString(), out long longIntVal))
                {
                    return longIntVal;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to integer.");

            case "real":
                if (double.TryParse(value.ToString(), out double realVal))
                {
                    // Invariant culture keeps "." as the decimal separator, so 1.5 never becomes
                    // "1,5".
                    return "'" + realVal.ToString(CultureInfo.InvariantCulture) + "'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to real.");

            case "blob":
                if (value is byte[] byteArrayVal)
                {
                    // A byte array is returned as a hexadecimal blob literal, X'...'.
                    return "X'" + Convert.ToHexString(byteArrayVal) + "'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to blob.");

            case "numeric":
                // Overlapping: Storing timestamps in Unix epoch format
                return value;

            case "boolean":
                // Overlapping with integer, as the difference is semantic
                if (bool.TryParse(value.ToString(), out bool boolConvVal))
                {
                    return boolConvVal;
                }

                throw new InvalidCastException($"Cannot convert '{value}' to boolean.");

            case "datetime":
                // Overlapping: Often stored as TEXT, but has semantic differences
                if (DateTime.TryParse(value.ToString(), out DateTime dtVal))
                {
                    // Fractions of a second and time-zone information are dropped, so 12:00:00.750
                    // is stored as 12:00:00.
                    return $"'{dtVal:yyyy-MM-dd HH:mm:ss}'";
                }

                throw new InvalidCastException($"Cannot convert '{value}' to datetime.");

            default:
                return value;
        }
    }

    /// <summary>
    /// Maps values read back from SQLite to model property types. Any failure is wrapped in
    /// DataConversionException.
    /// </summary>
    public object? ToDbContextKeyValue(object? sourceValue, Type targetType)
    {
        try
        {
            if (sourceValue == null)
                return null;

            // Since SQLite doesn't have a specific Boolean data type (instead it stores 0 for false and 1 for true).
            // If the target type is bool and the source value is a long (a common type for database booleans), handle it.
            if (targetType == typeof(bool) && sourceValue is long longVal)
            {
                return longVal != 0; // Any non-zero value is true.
            }

            if (targetType == typeof(int) && sourceValue is long longValue)
            {
                // Throws OverflowException, which is then wrapped, for values outside the int
                // range.
                return Convert.ToInt32(longValue);
            }

            // If the target type is Guid and the source value is a string (which is a common type for GUIDs), handle it.
            if (targetType == typeof(Guid) && sourceValue is string strVal_Guid)
            {
                if (Guid.TryParse(strVal_Guid, out var guidVal))
                {
                    return guidVal;
                }
                else
                {
                    throw new Exception($"Failed to convert string to Guid: {sourceValue}");
                }
            }
            // The same applies to the nullable Guid type (Guid?).
            if (targetType == typeof(Guid?) && sourceValue is string strVal_NullableGuid)
            {
                if (Guid.TryParse(strVal_NullableGuid, out var guidVal))
                {
                    return guidVal;
                }
                else
                {
                    // An unparseable string becomes null for nullable targets, but throws for
                    // non-nullable ones.
                    return null;
                }
            }

            // If the target type is DateTime and the source value is a string (common type for Date and Time in databases), handle it.
            if (targetType == typeof(DateTime) && sourceValue is string strVal_DateTime)
            {
                if (DateTime.TryParse(strVal_DateTime, out var dtVal))
                {
                    return dtVal;
                }
                else
                {
                    throw new Exception($"Failed to convert string to DateTime: {sourceValue}");
                }
            }
            // The same applies to the nullable DateTime type (DateTime?).
            if (targetType == typeof(DateTime?) && sourceValue is string strVal_NullableDateTime)
            {
                if (DateTime.TryParse(strVal_NullableDateTime, out var dtVal))
                {
                    return dtVal;
                }
                else
                {
                    return null;
                }
            }

            if (targetType == typeof(TimeSpan) && sourceValue is string strVal_TimeSpan)
            {
                if (TimeSpan.TryParse(strVal_TimeSpan, out var tsVal))
                {
                    // An unparseable string falls through to Convert.ChangeType, which throws for
                    // TimeSpan.
                    return tsVal;
                }
            }

            if (targetType.IsEnum)
            {
                // Convert string to enum
                return Enum.Parse(targetType, sourceValue.ToString()!);
            }

            // General fallback conversion
            return Convert.ChangeType(sourceValue, Nullable.GetUnderlyingType(targetType) ?? targetType);
        }
        catch (Exception ex)
        {
            throw new DataConversionException($"Failed to convert data", ex);
        }
    }
}
