using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// One value for a filter or a setter: a string, a number, a Guid, a bool, a DateTime or an
    /// enumeration. Numbers are held as decimal. A null value (a null string or an empty
    /// DateTime?) is handed to the string handler as null.
    /// </summary>
    public class FieldValue
    {
        private enum ValueKind
        {
            String,
            Number,
            Guid,
            Bool,
            DateTime,
            Enumeration
        }

        /// <summary>
        /// Private so that values come only through the implicit conversions.
        /// </summary>
        private FieldValue(ValueKind kind, object value)
        {
            Kind = kind;
            Value = value;
        }

        private ValueKind Kind { get; }

        private object Value { get; }

        public bool IsNull()
        {
            return Value == null;
        }

        /// <summary>
        /// Runs the handler for this value's kind with the plain value.
        /// </summary>
        public T Match<T>(Func<string, T> onString, Func<decimal, T> onNumber, Func<Guid, T> onGuid, Func<bool, T> onBool, Func<DateTime, T> onDateTime, Func<Enum, T> onEnumeration)
        {
            if (IsNull())
            {
                return onString(null);
            }
            switch (Kind)
            {
                case ValueKind.String:
                    return onString((string)Value);
                case ValueKind.Number:
                    return onNumber((decimal)Value);
                case ValueKind.Guid:
                    return onGuid((Guid)Value);
                case ValueKind.Bool:
                    return onBool((bool)Value);
                case ValueKind.DateTime:
                    return onDateTime((DateTime)Value);
                case ValueKind.Enumeration:
                    return onEnumeration((Enum)Value);
                default:
                    // Reached only when a new kind is added to the enum without a case here.
                    throw new NotImplementedException("Forgot to implement this kind of field value.");
            }
        }

        public static implicit operator FieldValue(string value) => new FieldValue(ValueKind.String, value);

        public static implicit operator FieldValue(int value) => new FieldValue(ValueKind.Number, (decimal)value);

        public static implicit operator FieldValue(decimal value) => new FieldValue(ValueKind.Number, value);

        public static implicit operator FieldValue(Guid value) => new FieldValue(ValueKind.Guid, value);

        public static implicit operator FieldValue(bool value) => new FieldValue(ValueKind.Bool, value);

        public static implicit operator FieldValue(DateTime value) => new FieldValue(ValueKind.DateTime, value);

        public static implicit operator FieldValue(DateTime? value) => new FieldValue(ValueKind.DateTime, value);

        public static implicit operator FieldValue(Enum value) => new FieldValue(ValueKind.Enumeration, value);
    }
}
