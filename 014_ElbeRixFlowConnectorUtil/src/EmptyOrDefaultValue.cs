using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Util
{
    /// <summary>
    /// This class used for permitting blank states on flow variables<br/>
    /// It uses in <see cref="TypeOrScriptValue"/> class.
    /// </summary>
    public class EmptyOrDefaultValue
    {
        /// <summary>
        /// Default or empty value defined by <c>Type</c><br/>
        /// If Type is <see cref="DateTime"/> it Value will be <see cref="DateTime.MinValue"/><br/>
        /// Elif Type is <see cref="bool"/> it Value will be <see langword="false"/><br/>
        /// Elif Type is <see cref="Enum"/> it will be Value defined in first item of <c>enumValues</c><br/>
        /// Elif Type is <see cref="Guid"/> Value will be <see cref="Guid.Empty"/><br/>
        /// Elif Type is numeric (<see cref="int"/>, <see cref="long"/>, <see cref="decimal"/>, <see cref="float"/>, <see cref="double"/>), Value will be <c>0</c><br/>
        /// Else Value will be <see cref="string.Empty"/><br/>
        /// </summary>
        public object Value { get; set; }

        public EmptyOrDefaultValue()
        {
            Value = string.Empty;
        }

        /// <summary>
        /// Get default value of given type<br/>
        /// If Type is <see cref="DateTime"/> it Value will be <see cref="DateTime.MinValue"/><br/>
        /// Elif Type is <see cref="bool"/> it Value will be <see langword="false"/><br/>
        /// Elif Type is <see cref="Enum"/> it will be Value defined in first item of <c>enumValues</c><br/>
        /// Elif Type is <see cref="Guid"/> Value will be <see cref="Guid.Empty"/><br/>
        /// Elif Type is numeric (<see cref="int"/>, <see cref="long"/>, <see cref="decimal"/>, <see cref="float"/>, <see cref="double"/>), Value will be <c>0</c><br/>
        /// Else Value will be <see cref="string.Empty"/><br/>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="enumValues">List of enum in the order they have for showing or for any logic</param>
        public EmptyOrDefaultValue(Type type, IReadOnlyList<string> enumValues)
        {
            Value = GetValue(type, enumValues);
        }

        public EmptyOrDefaultValue(string value)
        {
            Value = value;
        }

        /// <summary>
        /// type must not be null: the checks before the enum test only compare, but type.IsEnum
        /// would then throw NullReferenceException.
        /// </summary>
        private static object GetValue(Type type, IReadOnlyList<string> enumValues)
        {
            if (type == typeof(DateTime))//if type is DateTime
            {
                return DateTime.MinValue;
            }
            if (type == typeof(bool))//if type is bool
            {
                return false;
            }
            if (type == typeof(Enum) || (type.IsEnum))//if type is enum
            {
                // A missing or empty enum list gives a null Value rather than an empty string, so
                // the holder is not IsNull, yet GetObjectValue returns null.
                if (enumValues == null || enumValues.Count <= 0)
                {
                    return null;
                }

                // The list order decides the default and the result is the string itself, not an
                // enum member; for ["Low", "High"] Value is "Low".
                return enumValues[0];//first one is default one
            }
            if (type == typeof(Guid))//if type is Guid
            {
                return Guid.Empty;
            }
            if (type == typeof(int) || type == typeof(double) || type == typeof(float) || type == typeof(long) || type == typeof(decimal))
            {
                // Every numeric type gets a boxed int 0, so unboxing Value directly as decimal,
                // long or double throws InvalidCastException.
                return 0;
            }

            // Any other type, including nullable types and char, falls back to an empty string,
            // which GetDisplayName shows as "EMPTY".
            return string.Empty;
        }
    }
}
