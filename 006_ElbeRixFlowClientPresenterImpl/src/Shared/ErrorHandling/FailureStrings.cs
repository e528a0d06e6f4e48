/*
 * Exposes the failure-related entries of Translations through IFailureStrings, one property per
 * entry. Each getter reads its entry on every access, so nothing is copied at construction. The
 * values follow whatever the Translations instance returns at that moment. FailureMessageFactory
 * reads these properties to build error titles and bodies.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;

public class FailureStrings : IFailureStrings
{
    private readonly Translations _translations;

    public FailureStrings(Translations translations)
    {
        _translations = translations;
    }

    public string SessionExpired => _translations.ErrorReasonSessionExpired;
    public string SignInCancelled => _translations.ErrorReasonSignInCancelled;
    public string Offline => _translations.ErrorReasonOffline;
    public string ConnectivityTimeout => _translations.ErrorReasonConnectivityTimeout;
    /// <summary>
    /// Timeout and Cancelled read the network-request entries, while ConnectivityTimeout above
    /// reads a separate entry.
    /// </summary>
    public string Timeout => _translations.ErrorReasonNetworkRequestTimeout;
    public string Cancelled => _translations.ErrorReasonNetworkRequestCancelled;
    public string ServerError => _translations.ErrorReasonServerError;
    public string NotFound => _translations.ErrorReasonNotFound;
    public string AccessDenied => _translations.ErrorReasonAccessDenied;
    public string InvalidResponse => _translations.ErrorReasonInvalidResponse;
    public string ServerUnreachable => _translations.ErrorReasonServerUnreachable;
    public string ConnectionInterrupted => _translations.ErrorReasonConnectionInterrupted;
    public string HostNotFound => _translations.ErrorReasonHostNotFound;
    public string SecureConnectionFailed => _translations.ErrorReasonSecureConnectionFailed;
    /// <summary>
    /// FailureMessageFactory uses this as a composite format string whose argument is the step name
    /// or the unnamed-step text. A translation with malformed braces makes string.Format throw a
    /// FormatException.
    /// </summary>
    public string ExecuteStepFormat => _translations.ErrorOperationExecuteStep;
    public string UnnamedStepName => _translations.UnnamedStepName;
    /// <summary>
    /// FailureMessageFactory also uses this as the fallback title for unmatched operation contexts
    /// and operation kinds.
    /// </summary>
    public string UnknownOperation => _translations.ErrorOperationUnknown;
    public string RefreshApps => _translations.ErrorOperationRefreshApps;
    public string LoadSystemVariables => _translations.ErrorOperationLoadSystemVariables;
    public string DownloadFile => _translations.ErrorOperationDownloadFile;
    public string UploadFile => _translations.ErrorOperationUploadFile;
    public string DownloadLibraryItem => _translations.ErrorOperationDownloadLibraryItem;
    public string LoadCustomerEnvironments => _translations.ErrorOperationLoadCustomerEnvironments;
    public string LoadDiagnosticSession => _translations.ErrorOperationLoadDiagnosticSession;
    public string SignIn => _translations.ErrorOperationSignIn;
}
