/*
 * An Exception subclass that only passes a message to its base.
 */
using System;

namespace ElbeRix.Framework.Parsing
{
    public class ParserException : Exception
    {
        public ParserException(string message) : base(message)
        {
        }
    }
}
