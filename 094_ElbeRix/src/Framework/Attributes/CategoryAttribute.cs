/*
 * Attribute that gives a property a category name; GetPropertyValue reads it through reflection
 * and falls back to the property's own name when it is absent.
 */
using System;
using System.Reflection;

namespace ElbeRix.Framework.Attributes
{
    public class CategoryAttribute : Attribute
    {
        public String Name { get; set; }

        public CategoryAttribute(String name)
        {
            Name = name;
        }

        public static String GetPropertyValue(PropertyInfo propertyInfo)
        {
            var atr = propertyInfo.GetCustomAttribute(typeof(CategoryAttribute)) as CategoryAttribute;
            if (atr != null)
                return atr.Name;

            // E.g. an untagged property Width yields "Width".
            return propertyInfo.Name;
        }
    }
}
