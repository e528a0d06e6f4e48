using System;

namespace ElbeRix.Framework.Util
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// True when type is baseType itself or derives from it.
        /// </summary>
        public static bool IsInstanceOrSubclassOf(this Type type, Type baseType)
        {
            return type == baseType || type.IsSubclassOf(baseType);
        }
    }
}
