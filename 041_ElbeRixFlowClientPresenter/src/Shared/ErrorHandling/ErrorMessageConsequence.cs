/*
 * Holds the text and style for an error message shown to the user.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    public class ErrorMessageConsequence : IFailureConsequence
    {
        /// <summary>
        /// Uses the exception's message. Details is left empty, and the stack trace becomes
        /// TechnicalInfo, which is null for an exception that was never thrown. The style is always
        /// TechnicalError.
        /// </summary>
        public ErrorMessageConsequence(Exception exception) : this(exception.Message, string.Empty, exception.StackTrace, ErrorMessageStyle.TechnicalError) { }

        public ErrorMessageConsequence(string message, string details, string technicalInfo, ErrorMessageStyle errorMessageStyle)
        {
            Message = message;
            Details = details;
            TechnicalInfo = technicalInfo;
            ErrorMessageStyle = errorMessageStyle;
        }

        public string Message { get; }
        public string Details { get; }
        public string TechnicalInfo { get; }
        public ErrorMessageStyle ErrorMessageStyle { get; }
    }
}
