/*
 * Turns any exception into an ErrorResponse by asking the injected checkers in sequence order and
 * using the first non-null answer. If none answers, the result is a 500 blamed on Portal2.
 * ErrorContainer is the outer JSON envelope that ResponseValidator reads error bodies into.
 */
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services
{
    public class ErrorContainer
    {
        public ResponseStatus ResponseStatus { get; set; }
    }

    public class ErrorHandlingService : IErrorHandlingService
    {
        private readonly IEnumerable<IErrorChecker> checkers;

        public ErrorHandlingService(IEnumerable<IErrorChecker> checkers)
        {
            this.checkers = checkers ?? throw new ArgumentNullException(nameof(checkers));
        }

        public ErrorResponse CreateErrorResponse(Exception ex)
        {
            // Select and Where run lazily, so the foreach below stops at the first match and later
            // checkers are never called. When two checkers match, the order of the injected
            // sequence decides which one wins.
            var response = checkers.Select(checker => checker.Check(ex))
                .Where(errorResponse => errorResponse != null);

            foreach (var errorResponse in response)
            {
                return errorResponse;
            }

            // Also reached when the checker sequence is empty.
            return new ErrorResponse()
            {
                ErrorCode = HttpStatusCode.InternalServerError,
                RootComponent = RootErrorComponent.Portal2,
                DetailedText = ex.Message
            };

        }
    }
}
