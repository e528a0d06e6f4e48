/*
 * Exception type with the three usual constructors, each passing its message and, where given, its
 * inner exception straight to the Exception base.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Queue.Exceptions
{
    [Serializable]
    public class GenericQueueException : Exception
    {
        public GenericQueueException()
        {
        }

        public GenericQueueException(string message) : base(message)
        {
        }

        public GenericQueueException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
