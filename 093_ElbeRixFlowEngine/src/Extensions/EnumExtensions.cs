/*
 * Reads, through reflection, a custom attribute of type TAttribute declared on the enum member
 * that a value names.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttributeValue<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            // SingleOrDefault gives null when the member has no such attribute and throws when it
            // has more than one.
            return type.GetRuntimeField(name).GetCustomAttributes(false).OfType<TAttribute>().SingleOrDefault();
        }
    }
}
