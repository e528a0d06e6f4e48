/*
 * Exception signalling an invalid header parameter; the caller supplies the message text.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class InvalidHeaderParameterException : Exception
    {
        public InvalidHeaderParameterException(string message) : base(message)
        {
        }
    }
}
