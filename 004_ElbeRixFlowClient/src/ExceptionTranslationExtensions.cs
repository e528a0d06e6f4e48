/*
 * Converts transport, web and workflow failures into FlowClientUserMessageException values
 * carrying a message, flags and detail text. ToClientException reuses the transport overload for
 * connector failures. Every network path sets IsNetworkError, and DetailText carries the inner
 * exception's message when there is one.
 */
using System;
using System.Net;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client
{
    public static class ExceptionTranslationExtensions
    {
        public static FlowClientUserMessageException ToUserMessageException(this TransportException exception, Translations dictionary)
        {
            // A custom message on the exception takes precedence over the localized generic
            // network text. A null exception falls through to the generic message with no detail.
            if (!string.IsNullOrEmpty(exception?.CustomMessage))
            {
                // DetailText becomes an empty string when there is no inner exception message.
                return new FlowClientUserMessageException(exception.CustomMessage, exception) { IsNetworkError = true, DetailText = exception?.InnerException?.Message ?? string.Empty };
            }
            else if (!string.IsNullOrEmpty(exception?.InnerException?.Message))
            {
                return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) { IsNetworkError = true, DetailText = exception.InnerException.Message };
            }
            else
            {
                return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) { IsNetworkError = true };
            }
        }

        public static FlowClientUserMessageException ToUserMessageException(this WebException exception, Translations dictionary)
        {
            // A WebException has no custom message, so the user always sees the generic network
            // text. Only the detail varies.
            if (!string.IsNullOrEmpty(exception?.InnerException?.Message))
            {
                return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) { IsNetworkError = true, DetailText = exception.InnerException.Message };
            }
            else
            {
                return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) { IsNetworkError = true };
            }
        }

        public static FlowClientUserMessageException ToClientException(this WorkflowFailure failure, Translations dictionary)
        {
            // The checks run in order: design, then connector, then assertion.
            if (failure.IsDesignFailure())
            {
                return new FlowClientUserMessageException(dictionary.WorkflowDesignError) { DetailText = failure.AsDesignFailure().Description, TechnicalInfo = failure.TechnicalInfo };
            }
            else if (failure.IsConnectorFailure())
            {
                var exception = failure.AsConnectorFailure().Exception;
                // A transport exception is converted to a network message. A
                // FlowClientUserMessageException is reused as the same object. Any other exception
                // is wrapped using only its Message, without the network flag.
                var result = (exception is TransportException clientException ? clientException.ToUserMessageException(dictionary) : null) ??
                       exception as FlowClientUserMessageException ??
                       new FlowClientUserMessageException(exception.Message);
                // This also sets TechnicalInfo on a reused exception, replacing any value it held.
                result.TechnicalInfo = failure.TechnicalInfo;
                return result;
            }
            else if (failure.IsAssertionFailure())
            {
                // Assertion failures are marked as user errors, and their message is shown
                // directly.
                return new FlowClientUserMessageException(failure.AsAssertionFailure().Message) { IsUserError = true, TechnicalInfo = failure.TechnicalInfo };
            }
            else
            {
                // Any failure kind not covered above throws instead of producing a message.
                throw new NotImplementedException("Unknown exception type.");
            }
        }
    }
}
