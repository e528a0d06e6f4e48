/*
 * Holds one value read from the database with its field type, and classes that type as integer,
 * floating-point or other.
 */
using System;

namespace Elberix.Connector.Database.Shared
{
    public class DatabaseValue
    {
        public DatabaseValue(object value, Type fieldType)
        {
            this.Value = value;
            this.FieldType = fieldType;
        }

        /// <summary>
        /// Same as the first constructor, with the arguments in the other order.
        /// </summary>
        public DatabaseValue(Type fieldType, object value) : this(value, fieldType)
        {
        }

        public object Value { get; private set; }
        
		public Type FieldType { get; private set; }

        /// <summary>The kind of number the field type holds, if any.</summary>
        public DatabaseValueType ValueType
        {
            get
            {
                // A null field type gives TypeCode.Empty and a nullable type gives
                // TypeCode.Object, so both count as Other.
                switch (Type.GetTypeCode(FieldType))
                {
                    case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                    case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                        return DatabaseValueType.Integer;
                    case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                        return DatabaseValueType.Double;
                    default:
                        return DatabaseValueType.Other;
                }
            }
        }
    }
}
