/*
 * Describes a failure as two closed record hierarchies: an OperationContext saying which operation
 * failed and a FailureReason saying why, plus free-text details. Callers tell cases apart by
 * matching on the nested record types, while the two enums name the recognised operations and the
 * known reasons.
 */
namespace Client.Core.Failures;

/// <summary>What failed (the operation) and why (the reason), with technical details.</summary>
public sealed record OperationFailure(OperationContext OperationContext, FailureReason FailureReason, string Details)
{
    /// <summary>
    /// Wraps any exception as an Unexpected reason, keeping the exception itself for matching and
    /// its full ToString text, stack trace included, as the details.
    /// </summary>
    public static OperationFailure From(Exception exception, OperationContext context) =>
        new(context, new FailureReason.Unexpected(exception), exception.ToString());
}

public abstract record OperationContext
{
    public sealed record Named(OperationKind Kind) : OperationContext;
    public sealed record WorkflowStep(string StepName) : OperationContext;
    /// <summary>A stored operation kind this client does not know.</summary>
    public sealed record Unrecognized(string StoredKind) : OperationContext;
    /// <summary>
    /// Has no fields, so all its instances compare equal, and Instance spares a new allocation each
    /// time.
    /// </summary>
    public sealed record Unknown : OperationContext
    {
        public static Unknown Instance { get; } = new();
    }
}

public enum OperationKind
{
    Unknown, Login, SignIn, RefreshApps, LoadSystemVariables, DownloadFile, UploadFile, DownloadLibraryItem,
    LoadCustomerEnvironments, LoadDiagnosticSession, ExecuteWorkflowStep
}

public abstract record FailureReason
{
    public sealed record Known(KnownReasonKind Kind) : FailureReason;
    public sealed record ServerReported(IReadOnlyList<ReportedError> Errors) : FailureReason;
    public sealed record ConnectorReported(IReadOnlyList<ReportedError> Errors) : FailureReason;
    public sealed record AppDesignFailed(string Description) : FailureReason;
    public sealed record AssertionFailed(string Message) : FailureReason;
    public sealed record Unexpected(Exception Exception) : FailureReason;
    public sealed record Unrecognized(string Message) : FailureReason;
}

public enum KnownReasonKind
{
    SessionExpired, SignInCancelled, InteractionFlowCancelled, Offline, ConnectivityTimeout, Timeout, Cancelled,
    ServerError, NotFound, AccessDenied, InvalidResponse, ServerUnreachable, ConnectionInterrupted, HostNotFound,
    SecureConnectionFailed, DiagnosticSessionNotFound
}

public sealed record ReportedError(string Message);

/// <summary>
/// An empty list of errors gives an empty string.
/// </summary>
public static class ReportedErrorTextExtensions
{
    /// <summary>One line per reported error.</summary>
    public static string ToDisplayText(this IEnumerable<ReportedError> errors) =>
        string.Join(Environment.NewLine, errors.Select(e => e.Message));
}
