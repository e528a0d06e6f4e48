/*
 * Checks two services that turn exceptions into error responses. Each test lists exceptions with
 * their expected outcome and runs every one through CreateErrorResponse: the first service must
 * give both status code and root component, with Portal2 passed as the caller's component, and the
 * second only the status code, with Portal. The first test also checks the detail text given for
 * an unexpected exception and that an exception's DetailText is serialized into the technical
 * info.
 */
using System.Net;
using Elberix.Flow.Client.Web.ErrorHandling.Enums;
using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;
using Elberix.Flow.Client.Web.ErrorHandling.Services;

namespace Net48.Tests;

public class ErrorHandlingTests
{
    [Fact]
    public void EachKindOfExceptionBecomesItsErrorResponse()
    {
        // In the cases below, the sitting flags on a user-message exception select 403 and 401
        // with an Unknown root, while the same exception with only DetailText maps to 502 from the
        // flow server.
        var service = new ErrorHandlingService();
        (Exception, HttpStatusCode, RootErrorComponent)[] cases =
        [
            (new AggregateException(new Exception("inner")), HttpStatusCode.InternalServerError, RootErrorComponent.FlowServer),
            (new FlowClientUserMessageException("gone") { IsInactiveSittingError = true }, HttpStatusCode.Forbidden, RootErrorComponent.Unknown),
            (new FlowClientUserMessageException("who") { IsInvalidSittingError = true }, HttpStatusCode.Unauthorized, RootErrorComponent.Unknown),
            (new FlowClientUserMessageException("x") { DetailText = "d" }, HttpStatusCode.BadGateway, RootErrorComponent.FlowServer),
            (new HttpWebException("teapot", 418) { RootErrorComponent = RootErrorComponent.Portal }, (HttpStatusCode)418, RootErrorComponent.Portal),
            (new ProgrammerSanityException("bad"), HttpStatusCode.BadGateway, RootErrorComponent.FlowServer),
            (new SessionException(SessionExceptionLevel.InvalidSitting), HttpStatusCode.Unauthorized, RootErrorComponent.FlowServer),
            (new SessionException(SessionExceptionLevel.InactiveSitting), HttpStatusCode.Forbidden, RootErrorComponent.FlowServer),
            (new FlowServerCallException("failed"), HttpStatusCode.BadGateway, RootErrorComponent.FlowServer),
            (new Portal2SessionServiceCallException(new ErrorResponse { DetailedText = "no", ErrorCode = HttpStatusCode.NotFound,
                RootComponent = RootErrorComponent.Portal2SessionService }), HttpStatusCode.NotFound, RootErrorComponent.Portal2SessionService),
            (new InvalidOperationException("boom"), HttpStatusCode.InternalServerError, RootErrorComponent.Portal2)
        ];

        foreach (var (exception, code, component) in cases)
        {
            // Portal2 is passed in as the caller's component; only the last case, an exception of
            // no listed kind, reports it back as the root.
            var response = service.CreateErrorResponse(RootErrorComponent.Portal2, exception);
            Assert.Equal((code, component), (response.ErrorCode, response.RootComponent));
        }
        // A plain Exception has its message prefixed with "Unexpected error: ".
        Assert.Equal("Unexpected error: boom", service.CreateErrorResponse(RootErrorComponent.Portal2, new Exception("boom")).DetailedText);
        // cases[3] is the user-message exception with DetailText "d"; that property must appear as
        // a JSON pair in TechnicalInfo.
        Assert.Contains("\"DetailText\":\"d\"", service.CreateErrorResponse(RootErrorComponent.Portal2, cases[3].Item1).TechnicalInfo);
    }

    [Fact]
    public void TheWebCheckersGiveEachKindItsStatus()
    {
        // The second service, from the DataAccessLayer namespace, is built with null as its only
        // argument; in its cases an inactive sitting on a user-message exception gives 409 where
        // the first service gives 403, while an inactive SessionException still gives 403.
        var service = new ElbeRix.Flow.Client.Web.DataAccessLayer.Errors.ErrorHandlingService(null);
        (Exception, HttpStatusCode)[] cases =
        [
            (new AggregateException(new Exception("inner")), HttpStatusCode.InternalServerError),
            (new ElbeRix.Flow.Client.FlowClientUserMessageException("gone") { IsInactiveSittingError = true }, HttpStatusCode.Conflict),
            (new ElbeRix.Flow.Client.FlowClientUserMessageException("who") { IsInvalidSittingError = true }, HttpStatusCode.Unauthorized),
            (new ElbeRix.Flow.Client.FlowClientUserMessageException("x"), HttpStatusCode.BadGateway),
            (new ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions.HttpWebException("teapot", 418), (HttpStatusCode)418),
            (new ElbeRix.Framework.ProgrammerSanityException("bad"), HttpStatusCode.BadGateway),
            (new ElbeRix.Flow.Client.SessionException(ElbeRix.Flow.Client.SessionExceptionLevel.InvalidSitting), HttpStatusCode.Unauthorized),
            (new ElbeRix.Flow.Client.SessionException(ElbeRix.Flow.Client.SessionExceptionLevel.InactiveSitting), HttpStatusCode.Forbidden),
            (new ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions.PortalCallException("portal"), HttpStatusCode.BadGateway),
            (new ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions.ConnectorNotFoundException("none"), HttpStatusCode.BadGateway),
            (new InvalidOperationException("boom"), HttpStatusCode.InternalServerError)
        ];

        // Compares the expected codes in order with the codes produced.
        Assert.Equal(cases.Select(c => c.Item2), cases.Select(c => service.CreateErrorResponse(ElbeRix.Flow.Client.Web.ErrorHandling.Enums.RootErrorComponent.Portal, c.Item1).ErrorCode));
    }
}
