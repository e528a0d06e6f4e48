/*
 * Wraps an exception raised while moving a message. The base message is always "Transport Error",
 * and an optional custom message can take its place in Message.
 */
using System;

namespace ElbeRix.Flow.Communication
{
    /// <summary>
    /// Исключительная ситуация в момент транспортировки сообщения
    /// </summary>
    public class TransportException : Exception
    {
        public TransportException(Exception inner) : base("Transport Error", inner) { }

        public TransportException(Exception inner, String customMessage) : base("Transport Error", inner)
        {
            CustomMessage = customMessage;
        }

        public String CustomMessage { get; private set; }

        public override String Message
        {
            get
            {
                var customErrorMessage = CustomMessage;
                // When StringAssistant.IsNullOrWhiteSpace rejects the custom message, including
                // when the one-argument constructor left it unset, base.Message returns "Transport
                // Error".
                return !StringAssistant.IsNullOrWhiteSpace(customErrorMessage) ? customErrorMessage : base.Message;
            }
        }

        /// <summary>
        /// Neither constructor sets this flag, so it starts false until a caller assigns it.
        /// </summary>
        public bool IsPossiblyTemporary { get; set; }
    }
}
