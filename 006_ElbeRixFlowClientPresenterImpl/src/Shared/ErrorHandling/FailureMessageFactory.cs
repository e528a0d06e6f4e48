/*
 * Turns operation failures and raw exceptions into a translated title and body for an error
 * message consequence, which can also be wrapped in a failure Response. The title comes from the
 * operation context and the body from the failure reason, each chosen by a type switch. Failure
 * details pass through unchanged. The exception overloads first build an OperationFailure with the
 * Unknown context and then follow the same path.
 */
using Client.Core.Failures;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ReportedErrorTextExtensions = Client.Core.Failures.ReportedErrorTextExtensions;

namespace ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;

public class FailureMessageFactory
{
    private readonly ITranslatedStringsResolver _stringsResolver;

    public FailureMessageFactory(ITranslatedStringsResolver stringsResolver)
    {
        _stringsResolver = stringsResolver;
    }

    /// <summary>
    /// Resolved on every access instead of once in the constructor, so each message uses whatever
    /// strings the resolver returns at call time.
    /// </summary>
    private IFailureStrings Strings => _stringsResolver.Resolve<IFailureStrings>();

    /// <summary>
    /// A workflow step with a blank name gets the unnamed-step text inside the step format. An
    /// unrecognized context shows its stored kind, untranslated, if it has one. Anything else,
    /// including null, gets the unknown-operation text.
    /// </summary>
    public string CreateTitle(OperationContext operationContext)
    {
        return operationContext switch
        {
            OperationContext.WorkflowStep workflowStep => !string.IsNullOrWhiteSpace(workflowStep.StepName)
                ? string.Format(Strings.ExecuteStepFormat, workflowStep.StepName)
                : string.Format(Strings.ExecuteStepFormat, Strings.UnnamedStepName),
            OperationContext.Named named => CreateOperationTitle(named.Kind),
            OperationContext.Unrecognized unrecognized when !string.IsNullOrWhiteSpace(unrecognized.StoredKind) => unrecognized.StoredKind,
            _ => Strings.UnknownOperation,
        };
    }

    /// <summary>
    /// Known reasons map to fixed translations, and reported errors are rendered by ToDisplayText.
    /// The remaining kinds show their own stored text. An unmatched or null reason yields an empty
    /// body.
    /// </summary>
    public string CreateBody(FailureReason failureReason)
    {
        return failureReason switch
        {
            FailureReason.Known known => CreateReasonBody(known.Kind),
            FailureReason.ConnectorReported connectorReported => ReportedErrorTextExtensions.ToDisplayText(connectorReported.Errors),
            FailureReason.ServerReported serverReported => ReportedErrorTextExtensions.ToDisplayText(serverReported.Errors),
            FailureReason.AppDesignFailed appDesignFailed => appDesignFailed.Description,
            FailureReason.AssertionFailed assertionFailed => assertionFailed.Message,
            FailureReason.Unexpected unexpected => unexpected.Exception.Message,
            FailureReason.Unrecognized unrecognized => unrecognized.Message,
            _ => string.Empty,
        };
    }

    public ErrorMessageConsequence CreateErrorMessageConsequence(OperationFailure failure)
    {
        return new ErrorMessageConsequence(CreateTitle(failure.OperationContext), CreateBody(failure.FailureReason), failure.Details);
    }

    /// <summary>
    /// The failure is built with OperationContext.Unknown.Instance, so the title depends only on
    /// how CreateTitle matches that context.
    /// </summary>
    public ErrorMessageConsequence CreateErrorMessageConsequence(Exception exception)
    {
        return CreateErrorMessageConsequence(OperationFailure.From(exception, OperationContext.Unknown.Instance));
    }

    /// <summary>
    /// Gives the same message as CreateErrorMessageConsequence, returned as a failure Response.
    /// </summary>
    public Response CreateFailureResponse(OperationFailure failure)
    {
        return Response.Failure(CreateErrorMessageConsequence(failure));
    }

    public Response CreateFailureResponse(Exception exception)
    {
        return Response.Failure(CreateErrorMessageConsequence(exception));
    }

    /// <summary>
    /// ExecuteWorkflowStep has no step name here, so it always renders the step format with the
    /// unnamed-step text. Kinds not listed fall back to the unknown-operation title.
    /// </summary>
    private string CreateOperationTitle(OperationKind kind)
    {
        return kind switch
        {
            OperationKind.RefreshApps => Strings.RefreshApps,
            OperationKind.LoadSystemVariables => Strings.LoadSystemVariables,
            OperationKind.DownloadFile => Strings.DownloadFile,
            OperationKind.UploadFile => Strings.UploadFile,
            OperationKind.DownloadLibraryItem => Strings.DownloadLibraryItem,
            OperationKind.LoadCustomerEnvironments => Strings.LoadCustomerEnvironments,
            OperationKind.LoadDiagnosticSession => Strings.LoadDiagnosticSession,
            OperationKind.ExecuteWorkflowStep => string.Format(Strings.ExecuteStepFormat, Strings.UnnamedStepName),
            OperationKind.SignIn => Strings.SignIn,
            _ => Strings.UnknownOperation,
        };
    }

    /// <summary>
    /// Kinds not listed give an empty body, so a new KnownReasonKind shows no text until it gets
    /// its own case here.
    /// </summary>
    private string CreateReasonBody(KnownReasonKind kind)
    {
        return kind switch
        {
            KnownReasonKind.SessionExpired => Strings.SessionExpired,
            KnownReasonKind.SignInCancelled => Strings.SignInCancelled,
            KnownReasonKind.Offline => Strings.Offline,
            KnownReasonKind.ConnectivityTimeout => Strings.ConnectivityTimeout,
            KnownReasonKind.Timeout => Strings.Timeout,
            KnownReasonKind.Cancelled => Strings.Cancelled,
            KnownReasonKind.ServerError => Strings.ServerError,
            KnownReasonKind.NotFound => Strings.NotFound,
            KnownReasonKind.AccessDenied => Strings.AccessDenied,
            KnownReasonKind.InvalidResponse => Strings.InvalidResponse,
            KnownReasonKind.ServerUnreachable => Strings.ServerUnreachable,
            KnownReasonKind.ConnectionInterrupted => Strings.ConnectionInterrupted,
            KnownReasonKind.HostNotFound => Strings.HostNotFound,
            KnownReasonKind.SecureConnectionFailed => Strings.SecureConnectionFailed,
            _ => string.Empty,
        };
    }
}
