/*
 * Reflection shortcuts on Type: a subclass check that also accepts the type itself, and the type's
 * public instance properties and fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ElbeRix.Framework.Util
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// True when type is baseType itself or derives from it.
        /// </summary>
        public static bool IsInstanceOrSubclassOf(this Type type, Type baseType)
        {
            // IsSubclassOf is false for the type itself and for interfaces it implements, so only
            // the first case is covered by the equality check.
            return type == baseType || type.IsSubclassOf(baseType);
        }

        public static IEnumerable<PropertyInfo> GetPublicInstanceProperties(this Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        public static IEnumerable<FieldInfo> GetPublicInstanceFields(this Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
