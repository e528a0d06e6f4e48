/*
 * Turns a FlowServerFailure into text and exceptions the client can show. ToUserMessageException
 * builds on TranslatedMessage, which looks up a formatter by failure reason in a Translations
 * table and passes it the failure's arguments. Message runs the same lookup with a
 * default-constructed table. RemoveInvalidAuth pulls a name out of the failure's arguments and
 * hands it to a callback.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    public static class FlowServerFailureExtensions
    {
        /// <summary>
        ///     This method will generate an exception containing a translated message
        /// </summary>
        public static FlowClientUserMessageException ToUserMessageException(this FlowServerFailure failure, Translations translations)
        {
            // Server-supplied user text is shown verbatim and marked as a user error, and none of
            // the server-failure flags are set.
            if (failure.Reason == FlowServerFailureReason.UserServerText)
                return new FlowClientUserMessageException(failure.DetailText) {IsUserError = true};
            // Every other reason gets the translated message and keeps the raw detail text. Each
            // Is...Error flag is set only when the reason matches it.
            return new FlowClientUserMessageException(TranslatedMessage(failure, translations))
            {
                DetailText = failure.DetailText,
                IsUserError = failure.IsUserError,
                IsServerFailureError = true,
                IsBasicUnauthorizedAccessError = failure.Reason == FlowServerFailureReason.BasicAuthenticationRequired,
                IsInactiveSittingError = failure.Reason == FlowServerFailureReason.InactiveSitting,
                IsInvalidSittingError = failure.Reason == FlowServerFailureReason.InvalidSitting,
                IsProcessNotFoundServerFailure = failure.Reason == FlowServerFailureReason.ProcessNotFound,
            };
        }

        /// <summary>
        ///     This method translates a failure to a readable and translated message
        /// </summary>
        public static string TranslatedMessage(this FlowServerFailure failure, Translations translations)
        {
            // Detail text wins only for the DetailText reason and only when it is non-empty. In
            // every other case the translation lookup runs.
            if (failure.Reason == FlowServerFailureReason.DetailText && !string.IsNullOrEmpty(failure.DetailText))
                return failure.DetailText;

            // A null table is replaced by a default-constructed one, which is what lets Message
            // pass null.
            translations = translations ?? new Translations();

            // The indexer yields a formatter or null. A missing entry and a formatter that returns
            // null both end in the fixed fallback text. When Arguments is null the formatter
            // receives null rather than an empty array.
            var translatedMessage = translations[failure.Reason]?.Invoke(failure.Arguments?.ToArray());

            return translatedMessage ?? "Unknown error.";
        }

        /// <summary>
        /// This is the legacy message. It should not be used as this method 
        /// will only return English msgs. Use <see cref="TranslatedMessage(FlowServerFailure, Translations)"/>
        /// </summary>
        public static string Message(this FlowServerFailure failure)
        {
            return failure.TranslatedMessage(null);
        }

        public static void RemoveInvalidAuth(this FlowServerFailure failure, Action<string> remove)
        {
            if (failure.Arguments == null) return;

            // Only the first argument starting with "name:" is considered. Example: "name:svc"
            // splits into two parts and calls remove with "svc". "name:" has a blank second part
            // and "name:a:b" has three parts, so neither calls anything; a null callback is
            // skipped as well.
            failure.Arguments.FirstOrNone(x => x.StartsWith("name:")).IfSome(a =>
            {
                var splitValue = a.Split(':');
                if (splitValue.Length == 2 && !string.IsNullOrWhiteSpace(splitValue[1]))
                    remove?.Invoke(splitValue[1]);
            });
        }
    }
}
