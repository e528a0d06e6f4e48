using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Net;
using ElbeRix.Flow.Client.Web.ErrorHandling;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Checkers;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.Common.Utils;
using NServiceKit.Text;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Errors
{
    /// <summary>
    /// Base class for creating HTTP error reponse(s).
    /// Inherit this class and override <see cref="CreateErrorResponse"/> to implement an error reponse(s).
    /// </summary>
    public class ErrorHandlingService
    {
        protected readonly INcLogger _logger;

        public ErrorHandlingService(INcLogger logger)
        {
            _logger = logger;     
        }

        /// <summary>
        /// When an exception is catched you can use this method to create a valid
        /// HTTP response with statuscode and required information. <see cref="CreateErrorResponse"/> is called
        /// to create the response.
        /// </summary>
        /// <param name="errorSource">Identifies from which component/application the error has occurred.</param>
        /// <param name="ex">The exception which is cathed</param>
        protected HttpError CreateResponseAndThrowError(RootErrorComponent errorSource, Exception ex)
        {
            ErrorResponse errResponse = CreateErrorResponse(errorSource, ex);

            return ThrowNewHttpError(errResponse);
        }

        /// <summary>
        /// Translate exceptions which occur during a REST call to a valid REST response.
        /// Use the <see cref="CreateResponseAndThrowError"/> to create a valid HTTP response
        /// for the given exception.
        /// Override this method to modify the implementation of the generated response.
        /// <remarks>Always call the base method if override because it contains all additional exception numbering for the known exceptions</remarks>
        /// </summary>
        public virtual ErrorResponse CreateErrorResponse(RootErrorComponent errorSource, Exception ex)
        {
            // Set only when a checker throws HttpWebException; otherwise the message gets the
            // "Unexpected error" prefix below.
            bool appErrorCheck = false;
            // The logger may be null, so the exception is logged only when one was supplied.
            _logger?.LogError($"{errorSource} exception", ex);

            // ErrorCode stays empty and is later copied into Reason, so Reason is always an empty
            // string here.
            ResponseStatus exStatus = new ResponseStatus { Message = ex.Message, ErrorCode = string.Empty };
            // Checkers signal a match by throwing HttpWebException, so list order decides which
            // check translates the exception first.
            List<IErrorChecker> errorCheckers = new List<IErrorChecker>()
            {
                new CheckForAggregateException(),
                new CheckForFlowClientUserMessageException(),
                new CheckForHttpWebException(),
                new CheckForProgrammerSanityException(),
                new CheckForSessionException(),
                new CheckForPortalCallException(),
                new CheckForConnectorNotFoundException(),
                
            };

            // Default status when no checker throws; a recognised application error overrides it
            // in the catch block.
            HttpStatusCode errorCode = HttpStatusCode.InternalServerError;

            try
            {
                // The first checker that throws ends the loop; the remaining checkers are not run
                // for that exception.
                foreach (IErrorChecker errorChecker in errorCheckers)
                {
                    // For additional checks only the code of ErrorChecker must be changed
                    // All throws of the ApplicationException subtypes are already included
                    // within the ErrorChecker
                    errorChecker.Check(ex);
                }
            }
            catch (HttpWebException hEx)
            {
                // The detailed message is carried in the StackTrace slot and ends up in
                // TechnicalInfo of the response.
                if (!string.IsNullOrWhiteSpace(hEx.DetailedMessage))
                {
                    exStatus.StackTrace = hEx.DetailedMessage;
                    
                }
                // Only CrmVsOpenJaws replaces the caller's error source; any other component from
                // the exception is ignored.
                if(hEx.RootErrorComponent == RootErrorComponent.CrmVsOpenJaws)
                {
                    errorSource = hEx.RootErrorComponent;
                }
                
                // Casts the exception's numeric status to HttpStatusCode, so a value like 404
                // becomes NotFound.
                errorCode = (HttpStatusCode)hEx.HttpStatusCode;
                // A blank message from the exception keeps the original ex.Message rather than
                // clearing it.
                if (!string.IsNullOrWhiteSpace(hEx.Message))
                {
                    exStatus.Message = hEx.Message;
                }
                // this indicates that a app error was thrown the response could be translated earliy
                appErrorCheck = true;
            }

            if (!appErrorCheck)
            {
                // it is a .net error which must be modified to be conform to our client errors
                exStatus.Message = $"Unexpected error: {exStatus.Message}";
            }

            // The null-coalescing keeps DetailedText and TechnicalInfo as empty strings instead of
            // null in the JSON.
            return new ErrorResponse
            {
                ErrorCode = errorCode,
                RootComponent = errorSource,
                Reason = exStatus.ErrorCode, // holds the identification number for new  exception
                DetailedText = exStatus.Message ?? string.Empty,
                TechnicalInfo = exStatus.StackTrace ?? string.Empty,
            };         
        }

        private HttpError ThrowNewHttpError(ErrorResponse response)
        {
            // The response is serialised twice, once into the DTO's response status and once as
            // the HttpError message, with the status code name as the error code.
            return new HttpError(
                    DtoUtils.CreateResponseDto(null,
                    ResponseStatusUtils.CreateResponseStatus(response.ErrorCode.ToString(),
                                                             response.ToJson(),
                                                             new List<NServiceKit.Validation.ValidationErrorField>())),
                                        response.ErrorCode,
                                        response.ErrorCode.ToString(),
                                        response.ToJson());
        }
    }
}
