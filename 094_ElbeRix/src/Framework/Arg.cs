/*
 * Guard helpers that throw when an argument is missing: a null object, or a null or empty string.
 */
using System;

namespace ElbeRix.Framework
{
    public static class Arg
    {
        public static void ThrowIfNull(Object value, String name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }

        public static void ThrowIfNullOrEmpty(String value, String name)
        {
            // A whitespace-only string such as " " passes, and the name appears only inside the
            // message text.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException(String.Format("Argument {0} can not be null or empty.", name));
        }
    }
}
