/*
 * An exception that carries only a description as its message and no inner exception.
 */
using System;

namespace ElbeRix.Connector.Exceptions
{
    public class PlatformException : Exception
    {
        public PlatformException(string description)
            : base(description)
        {
        }
    }
}
