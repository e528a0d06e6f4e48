/*
 * Attaches a display name to types and properties and reads it back through reflection, falling
 * back to the declared name when no attribute is present.
 */
using System;
using System.Reflection;

namespace ElbeRix.Framework
{
    public class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public static string GetOrNull(Type type)
        {
            // Only this attribute on the type itself is consulted, so an unmarked class Foo yields
            // "Foo".
            if (type.GetTypeInfo().GetCustomAttribute(typeof (FriendlyNameAttribute)) is FriendlyNameAttribute attribute)
            {
                return attribute.Name;
            }
            return type.Name;
        }

        public static string GetPropertyValue(PropertyInfo propertyInfo)
        {
            if (propertyInfo.GetCustomAttribute(typeof (FriendlyNameAttribute)) is FriendlyNameAttribute attribute)
            {
                return attribute.Name;
            }
            return propertyInfo.Name;
        }
    }
}
