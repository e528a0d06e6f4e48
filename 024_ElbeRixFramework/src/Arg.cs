/*
 * Guard helpers that throw when an argument is null, or, for strings, when it is null or empty.
 */
using System;

namespace ElbeRix.Framework
{
    public static class Arg
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void ThrowIfNullOrEmpty(string value, string name)
        {
            if (string.IsNullOrEmpty(value)) {
                // Both null and "" raise a plain ArgumentException, and the argument name appears
                // only in the message text.
                throw new ArgumentException(string.Concat("Argument ", name, " can not be null or empty."));
            }
        }
    }
}
