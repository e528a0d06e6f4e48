/*
 * Attribute holding a boolean read-only flag for a property; GetPropertyValue reads it through
 * reflection and returns false when the attribute is absent.
 */
using System.Reflection;

namespace ElbeRix.Framework.Attributes
{
    using System;

    public class ReadOnlyAtrribute : Attribute
    {
        public ReadOnlyAtrribute(bool value)
        {
            this.Value = value;
        }

        public bool Value { get; set; }

        public static bool GetPropertyValue(PropertyInfo propertyInfo)
        {
            var atr = propertyInfo.GetCustomAttribute(typeof(ReadOnlyAtrribute)) as ReadOnlyAtrribute;
            if (atr != null)
                return atr.Value;

            // An explicit [ReadOnlyAtrribute(false)] and a missing attribute both give false here.
            return false;
        }
    }
}
