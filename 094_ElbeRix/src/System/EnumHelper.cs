/*
 * Lists an enum type's values by reading the names of its public static fields.
 */
using System.Linq;
using System.Reflection;

namespace System
{
    public static class EnumHelper
    {
        public static Array GetValues(Type enumType)
        {
            var fs = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
            var ns = fs.Select(f => f.Name).ToArray();
            // Each name is parsed back with Enum.Parse ignoring case, which throws for a type that
            // is not an enum.
            return ns.Select(x => x.ToEnum(enumType)).ToArray();
        }

        public static object ToEnum(this string value, Type type)
        {
            return Enum.Parse(type, value, true);
        }
    }
}
