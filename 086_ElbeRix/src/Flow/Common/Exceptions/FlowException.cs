/*
 * Base exception for the flow errors. Besides the usual constructors, it can be rebuilt from a
 * FlowError, taking over that error's message and recorded stack trace.
 */
using System;
using System.Runtime.Serialization;
using ElbeRix.Flow.Common.Errors;

namespace ElbeRix.Flow.Common.Exceptions
{
    [Serializable]
    public class FlowException : Exception
    {
        /// <summary>
        /// Only the FlowError constructor sets this field. The StackTrace override therefore
        /// reports the trace captured when the original exception was converted, not where this
        /// instance was thrown.
        /// </summary>
        private readonly string stackTrace;

        public FlowException()
        {
        }

        public FlowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public FlowException(string message) : base(message)
        {
        }

        public FlowException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public FlowException(FlowError error)
            : base(error.Message)
        {
            this.stackTrace = error.StackTrace;
        }

        public override string StackTrace { get { return this.stackTrace; } }

        /// <summary>
        /// Delegates to the base and adds no entries of its own.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
