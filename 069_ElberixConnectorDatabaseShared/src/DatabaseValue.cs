using System;

namespace Elberix.Connector.Database.Shared
{
    /// <summary>
    /// Pairs a value read from the database with the field type reported for it.
    /// </summary>
    public class DatabaseValue
    {
        public DatabaseValue(object value, Type fieldType)
        {
            this.Value = value;
            this.FieldType = fieldType;
        }

        public object Value { get; private set; }
        
		public Type FieldType { get; private set; }
    }
}
