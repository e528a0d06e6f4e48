/*
 * Argument exception whose message quotes the name, e.g. Argument 'id' must not be null or empty.
 */
using System;

namespace ElbeRix.Framework
{
    public class ArgumentNullOrEmptyException : ArgumentException
    {
        public ArgumentNullOrEmptyException(string argumentName)
            : base(String.Format(@"Argument '{0}' must not be null or empty.", argumentName))
        {

        }
    }
}
