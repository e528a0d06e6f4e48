/*
 * Turns transport-level exceptions and workflow failures into FlowClientUserMessageException,
 * whose message is taken from the Translations dictionary or from the failure itself. Network
 * exceptions become a generic network error flagged IsNetworkError and keep the original as inner
 * exception. A WorkflowFailure is tested in a fixed order (design, then connector, then
 * assertion), and the first match decides which message and flags are used. Each failure branch
 * copies the failure's TechnicalInfo onto the result.
 */
using System;
using System.Net;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Strings;


namespace ElbeRix.Flow.Client
{
    public static class ExceptionTranslationExtensions
    {
        public static FlowClientUserMessageException ToUserMessageException(this TransportException exception,
            Translations dictionary) {
            return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) {IsNetworkError = true};
        }

        public static FlowClientUserMessageException ToUserMessageException(this WebException exception,
            Translations dictionary) {
            return new FlowClientUserMessageException(dictionary.GenericNetworkError, exception) {IsNetworkError = true};
        }

        public static FlowClientUserMessageException ToClientException(this WorkflowFailure failure,
            Translations dictionary) {
            if (failure.IsDesignFailure()) {
                return new FlowClientUserMessageException(dictionary.WorkflowDesignError) {
                    DetailText = failure.AsDesignFailure().Description,
                    TechnicalInfo = failure.TechnicalInfo
                };
            }
            if (failure.IsConnectorFailure()) {
                var ex = failure.AsConnectorFailure().Exception;
                // Precedence: a TransportException becomes the generic network error; an existing
                // FlowClientUserMessageException is returned as the same instance, so the next
                // line overwrites its TechnicalInfo; any other exception is wrapped by its message
                // only, without an inner exception.
                var clientException = (ex is TransportException ? (ex as TransportException).ToUserMessageException(dictionary) : null) ?? 
                                      (ex as FlowClientUserMessageException) ??
                                      new FlowClientUserMessageException(ex.Message);
                clientException.TechnicalInfo = failure.TechnicalInfo;
                return clientException;
            }
            if (failure.IsAssertionFailure()) {
                return new FlowClientUserMessageException(failure.AsAssertionFailure().Message) {
                    IsUserError = true,
                    TechnicalInfo = failure.TechnicalInfo
                };
            }
            // Reached when the failure is none of the three known kinds, so callers get an
            // exception rather than a result.
            throw new NotImplementedException("Unknown exception type.");
        }
    }
}
