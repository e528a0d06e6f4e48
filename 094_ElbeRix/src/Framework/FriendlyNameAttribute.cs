using System;
using System.Reflection;

namespace ElbeRix.Framework
{
    public class FriendlyNameAttribute : Attribute
    {
        public string Name { get; set; }

        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the friendly name of the given type, returns the type name if the type doesn't have a FriendlyNameAttribute.
        /// </summary>
        /// <param name="type">The type to get the FriendlyNameAttribute from.</param>
        /// <returns>The friendly name.</returns>
        public static string GetOrNull(Type type)
        {
            var attribute = type.GetTypeInfo().GetCustomAttribute(typeof (FriendlyNameAttribute)) as FriendlyNameAttribute;
            return attribute != null ? attribute.Name : type.Name;
        }

        /// <summary>
        /// Falls back to the property name when the attribute is absent.
        /// </summary>
        public static string GetPropertyValue(PropertyInfo propertyInfo)
        {
            var attribute = propertyInfo.GetCustomAttribute(typeof (FriendlyNameAttribute));
            return attribute != null ? ((FriendlyNameAttribute)attribute).Name : propertyInfo.Name;
        }
    }
}
