/*
 * Describes a custom property: name, type, columns, scope and value. The parameterless constructor
 * leaves the strings null, and Type and Scope at their types' default values. The five-argument
 * constructor assigns each field through its property.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Class that represents basic structure of the Custom property.
    /// </summary>
    public class SharedCustomProperty
    {
        private string _name;
        private SharedCustomPropertyType _type;
        /// <summary>
        /// Columns is free text; nothing here parses or checks it.
        /// </summary>
        private string _columns;
        private SharedCustomPropertyScope _scope;
        private string _value;

        public SharedCustomProperty()
        {
            
        }

        /// <summary>
        /// Arguments are stored exactly as passed, with no validation.
        /// </summary>
        public SharedCustomProperty(string name, SharedCustomPropertyType type, string columns, SharedCustomPropertyScope scope, string value)
        {
            Name = name;
            Type = type;
            Columns = columns;
            Scope = scope;
            Value = value;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SharedCustomPropertyType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public SharedCustomPropertyScope Scope
        {
            get { return _scope; }
            set { _scope = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
