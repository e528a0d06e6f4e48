/*
 * Generic extension on enum values that returns default(TAttribute), which is null because
 * attributes are classes.
 */
using System;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttributeValue<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            return default(TAttribute);
        }
    }
}
