using System;
using System.Reflection;

namespace ElbeRix.Framework
{
    public static class EnumFriendlyNameExtensions
    {
        /// <seealso cref="FriendlyNameAttribute"/>
        /// <seealso cref="http://stackoverflow.com/questions/1415140/can-my-enums-have-friendly-names"/>
        public static string GetFriendlyName(this Enum value)
        {
            // Only a single named member has a field; flag combinations or undefined numbers get
            // null here and fall back to the plain string form.
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo == null)
            {
                return value.ToString();
            }
            object[] attributes = fieldInfo.GetCustomAttributes(typeof (FriendlyNameAttribute), false);
            if (attributes.Length > 0)
            {
                return ((FriendlyNameAttribute) attributes[0]).Name;
            }
            return value.ToString();
        }
    }
}
