/*
 * ArgumentException whose message names the argument that was null or empty.
 */
using System;

namespace ElbeRix.Framework
{
    public class ArgumentNullOrEmptyException : ArgumentException
    {
        public ArgumentNullOrEmptyException(string argumentName) : base("Argument '" + argumentName + "' must not be null or empty.")
        {
        }
    }
}
