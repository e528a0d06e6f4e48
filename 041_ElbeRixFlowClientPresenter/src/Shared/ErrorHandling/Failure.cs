/*
 * Represents one failure as exactly one of four consequence kinds: error message, thief, logged
 * out, or auth challenge.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    /// <summary>
    /// Each constructor picks one case of the Either, and the static factories build that case's
    /// payload inline. Callers branch on the failure through the Either's members.
    /// </summary>
    public class Failure : Either<ErrorMessageConsequence, ThiefConsequence, LoggedOutConsequence, AuthChallengeConsequence>
    {
        public Failure(ErrorMessageConsequence c) : base(c)
        {
        }

        public Failure(ThiefConsequence c) : base(c)
        {
        }

        public Failure(LoggedOutConsequence c) : base(c)
        {
        }

        public Failure(AuthChallengeConsequence c) : base(c)
        {
        }

        public static Failure WithThief() => new Failure(new ThiefConsequence());

        public static Failure WithAuthChallenge(HttpAuthenticationType authenticationType) => new Failure(new AuthChallengeConsequence(authenticationType));

        public static Failure WithLoggedOut(string message) => new Failure(new LoggedOutConsequence(message));

        /// <summary>
        /// Passes the style through, unlike the exception and flow-client overloads, which fix the
        /// style to TechnicalError.
        /// </summary>
        public static Failure WithErrorMessage(string errorMessage, string details, string technicalInfo, ErrorMessageStyle errorMessageStyle) => new Failure(new ErrorMessageConsequence(errorMessage, details, technicalInfo, errorMessageStyle));
        /// <summary>
        /// The message becomes the error text and the stack trace becomes the technical info;
        /// details stay empty.
        /// </summary>
        public static Failure WithErrorMessage(System.Exception exception) => new Failure(new ErrorMessageConsequence(exception));

        /// <summary>
        /// Same as the four-argument WithErrorMessage with ErrorMessageStyle.TechnicalError filled
        /// in.
        /// </summary>
        public static Failure WithFlowClientErrorMessage(string message, string detail, string technicalInfo) => new Failure(new ErrorMessageConsequence(message, detail, technicalInfo, ErrorMessageStyle.TechnicalError));
    }
}
