/*
 * Exception type with the three usual constructors, each handing its message and, where given,
 * inner exception unchanged to the Exception base.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Queue.Exceptions
{
    [Serializable]
    public class QueueManagementException : Exception
    {
        public QueueManagementException()
        {
        }

        public QueueManagementException(string message) : base(message)
        {
        }

        public QueueManagementException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
