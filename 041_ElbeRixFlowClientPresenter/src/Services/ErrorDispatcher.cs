/*
 * Turns a response into a command result. A successful response yields Success. A failure is
 * passed to the one handler injected for its kind (error message, thief, logged out or auth
 * challenge) and then yields Error.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class ErrorDispatcher : IErrorDispatcher
    {
        private readonly IConsequenceHandler<ThiefConsequence> _thiefHandler;
        private readonly IConsequenceHandler<ErrorMessageConsequence> _errorMessageHandler;
        private readonly IConsequenceHandler<LoggedOutConsequence> _loggedOutHandler;
        private readonly IConsequenceHandler<AuthChallengeConsequence> _authChallengeHandler;

        public ErrorDispatcher(IConsequenceHandler<ThiefConsequence> thiefHandler,
            IConsequenceHandler<ErrorMessageConsequence> errorMessageHandler,
            IConsequenceHandler<LoggedOutConsequence> loggedOutHandler,
            IConsequenceHandler<AuthChallengeConsequence> authChallengeHandler)
        {
            _thiefHandler = thiefHandler;
            _errorMessageHandler = errorMessageHandler;
            _loggedOutHandler = loggedOutHandler;
            _authChallengeHandler = authChallengeHandler;
        }

        /// <summary>
        /// The parameterless branch is the success case; any failure is routed to React.
        /// </summary>
        public CommandResult DispatchOnError(Response response)
        {
            return response.Match(
                () => CommandResult.Success,
                React
            );
        }

        private CommandResult React(Failure failure)
        {
            failure.Switch(
                errorMessage => _errorMessageHandler.Handle(errorMessage),
                thief => _thiefHandler.Handle(thief),
                loggedOut => _loggedOutHandler.Handle(loggedOut),
                authChallenge => _authChallengeHandler.Handle(authChallenge)
            );
            // Returned after whichever handler ran, so callers see Error for every failure kind,
            // no matter what the handler did.
            return CommandResult.Error;
        }
    }
}
