/*
 * Describes one custom property with name, type, columns, scope and value; the parameterless
 * constructor leaves all members at their defaults, and the five-argument constructor assigns each
 * one in parameter order.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedCustomProperty
    {
        public SharedCustomProperty() { }

        public SharedCustomProperty(string name, SharedCustomPropertyType type, string columns, SharedCustomPropertyScope scope, string value)
        {
            Name = name;
            Type = type;
            Columns = columns;
            Scope = scope;
            Value = value;
        }

        public string Name { get; set; }

        public SharedCustomPropertyType Type { get; set; }

        public string Columns { get; set; }

        public SharedCustomPropertyScope Scope { get; set; }

        public string Value { get; set; }
    }
}
