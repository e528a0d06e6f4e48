/*
 * Strings the error UI shows. They cover failure conditions, such as timeouts or denied access,
 * and the names of operations that can fail, such as file uploads or sign-in. Each member is a
 * get-only property, so implementers supply the text and callers only read it.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

/// <summary>
/// Localized strings referenced by the error UI.
/// </summary>
public interface IFailureStrings : IStrings
{
	string SessionExpired { get; }
	string SignInCancelled { get; }
	string Offline { get; }
	string ConnectivityTimeout { get; }
	string Timeout { get; }
	string Cancelled { get; }
	string ServerError { get; }
	string NotFound { get; }
	string AccessDenied { get; }
	string InvalidResponse { get; }
	string ServerUnreachable { get; }
	string ConnectionInterrupted { get; }
	string HostNotFound { get; }
	string SecureConnectionFailed { get; }
	string ExecuteStepFormat { get; }
	string UnnamedStepName { get; }
	string UnknownOperation { get; }
	string RefreshApps { get; }
	string LoadSystemVariables { get; }
	string DownloadFile { get; }
	string UploadFile { get; }
	string DownloadLibraryItem { get; }
	string LoadCustomerEnvironments { get; }
	string LoadDiagnosticSession { get; }
	string SignIn { get; }
}
