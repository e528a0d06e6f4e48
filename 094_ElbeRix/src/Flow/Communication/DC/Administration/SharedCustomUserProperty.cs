/*
 * Holds one custom property value for a user login, with id, name, type and value; the full
 * constructor fills these five but leaves CustomProperty null, so it must be set separately.
 */
using System;
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedCustomUserProperty
    {
        public SharedCustomUserProperty() { }
        public SharedCustomUserProperty(int id, string name, string login, SharedCustomPropertyType type, string value)
        {
            Id = id;
            Name = name;
            Login = login;
            Type = type;
            Value = value;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Login { get; set; }
        public SharedCustomPropertyType Type { get; set; }
        public string Value { get; set; }
        public SharedCustomProperty CustomProperty { get; set; }
    }
}
