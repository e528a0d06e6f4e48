/*
 * Converts a server failure into localized text or into a client exception, looking up a message
 * function by failure reason in a translation table.
 */
using System;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client
{
    public static class FlowServerFailureExtensions
    {
        public static FlowClientUserMessageException ToUserMessageException(this FlowServerFailure failure, Translations translations)
        {
            // Connector errors skip translation: the raw detail text becomes the message, and the
            // exception is always flagged as a user error.
            if (failure.Reason == FlowServerFailureReason.ConnectorError)
                return new FlowClientUserMessageException(failure.DetailText) { IsUserError = true };
            return new FlowClientUserMessageException(failure.TranslatedMessage(translations))
                {
                    DetailText = failure.DetailText,
                    IsUserError = failure.IsUserError,
                    IsServerFailureError = true,
                    IsInactiveSittingError = failure.Reason == FlowServerFailureReason.InactiveSitting,
                    IsInvalidSittingError = failure.Reason == FlowServerFailureReason.InvalidSitting,
                };
        }

        public static string TranslatedMessage(this FlowServerFailure failure, Translations translations)
        {
            // A null table falls back to a default-constructed one, which is what lets Message
            // below work without translations.
            translations = translations ?? new Translations();

            var func = translations[failure.Reason];
            // A reason with no entry throws instead of producing an empty message.
            if (func == null)
                throw new NotSupportedException($"There is no mapping for '{Translations.GetStringNameForReason(failure.Reason)}' in Translations.FuncDictionary. You must add element with that name to Strings.xml. After that you have to run Translations.tt template.");
            // When Arguments is null, the function receives a null array rather than an empty one.
            return func.Invoke(failure.Arguments?.ToArray());
        }

        public static string Message(this FlowServerFailure failure)
        {
            return failure.TranslatedMessage(null);
        }
    }
}
