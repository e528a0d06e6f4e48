/*
 * Exception the token-reading helpers throw on a mismatch; it carries only a message.
 */
using System;

namespace ElbeRix.Framework.Parsing
{
    public class ParserException : Exception
    {
        public ParserException(String message)
            : base(message)
        {

        }
    }
}
