/*
 * Drives interactive sign-in for connectors by three routes: OpenID Connect, OAuth through the
 * system browser, and a username/password dialog. It returns tokens or credentials as a Result
 * instead of throwing. Each public authenticate method wraps a private worker in a try/catch, so
 * an exception becomes a Failure carrying its message. The workers check required contract fields,
 * can ask the user to confirm in a question dialog, and then hand off to the OIDC login handler,
 * to the browser invoker plus OAuthHelper, or to the basic-auth dialog. Dialog callbacks are
 * turned into awaitable tasks through TaskCompletionSource.
 */
using Client.Core;
using Client.Core.Authentication;
using Client.Core.Contract;
using Client.Core.Login;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class ClientInteractiveAuthenticationHandler : IInteractiveAuthenticationHandler
{
  private readonly IOidcClientFactory _oidcClientFactory;
  private readonly IOidcLoginHandler _oidcLoginHandler;
  private readonly IDialogViewer _dialogViewer;
  private readonly IToastViewer _toastViewer;
  private readonly ITranslatedStringsResolver _stringsResolver;
  private readonly IAuthenticationInvoker _authInvoker;
  private readonly string _callbackUrl;
  private readonly IBasicAuthenticationStrings _basicAuthenticationStrings;

  /// <summary>
  /// Not readonly because the OIDC and OAuth workers resolve it again on every attempt;
  /// AskUserForRetry and the Post methods read whichever instance was resolved last.
  /// </summary>
  private IInteractiveAuthenticationStrings _interactiveAuthenticationStrings;
  private readonly TimeProvider _timeProvider;

  public ClientInteractiveAuthenticationHandler(IOidcClientFactory oidcClientFactory, IOidcLoginHandler oidcLoginHandler, IDialogViewer dialogViewer, IToastViewer toastViewer, ITranslatedStringsResolver stringsResolver, IAuthenticationInvoker authInvoker, string callbackUrl, TimeProvider timeProvider)
  {
    _oidcClientFactory = oidcClientFactory;
    _oidcLoginHandler = oidcLoginHandler;
    _dialogViewer = dialogViewer;
    _toastViewer = toastViewer;
    _stringsResolver = stringsResolver;
    _authInvoker = authInvoker;
    _callbackUrl = callbackUrl;
    _timeProvider = timeProvider;
    _interactiveAuthenticationStrings = stringsResolver.Resolve<IInteractiveAuthenticationStrings>();
    _basicAuthenticationStrings = stringsResolver.Resolve<IBasicAuthenticationStrings>();
  }

  public bool SupportsInteractiveAuthentication => true;

  public async Task<Result<OpenIdAuthenticationResult, string>> AuthenticateOpenIdAsync(OpenIdInteractiveAuthenticationContract contract, bool skipUserConfirmation, IMaybe<string> loginHint)
  {
    try
    {
      // Awaiting inside the try lets exceptions from the asynchronous part of the worker reach the
      // catch below rather than escape through the returned task.
      return await AuthenticateOpenIdInternal(contract, skipUserConfirmation, loginHint);
    }
    catch (Exception e)
    {
      return Result<OpenIdAuthenticationResult, string>.Failure(e.Message);
    }
  }

  private async Task<Result<OpenIdAuthenticationResult, string>> AuthenticateOpenIdInternal(OpenIdInteractiveAuthenticationContract contract, bool skipUserConfirmation, IMaybe<string> loginHint)
  {
    // Resolved again so that this attempt, and any later retry prompt or toast, uses the strings
    // the resolver returns now rather than those captured in the constructor.
    _interactiveAuthenticationStrings = _stringsResolver.Resolve<IInteractiveAuthenticationStrings>();

    // The checks run in a fixed order and stop at the first gap, so with both Authority and
    // ClientId blank only "Authority" is reported; whitespace-only values count as missing.
    if (string.IsNullOrWhiteSpace(contract.Authority))
    {
      return Result<OpenIdAuthenticationResult, string>.Failure(_interactiveAuthenticationStrings.MissingConfiguration("Authority"));
    }

    if (string.IsNullOrWhiteSpace(contract.ClientId))
    {
      return Result<OpenIdAuthenticationResult, string>.Failure(_interactiveAuthenticationStrings.MissingConfiguration("ClientId"));
    }

    if (string.IsNullOrWhiteSpace(contract.Scopes))
    {
      return Result<OpenIdAuthenticationResult, string>.Failure(_interactiveAuthenticationStrings.MissingConfiguration("Scopes"));
    }

    // If the user declines, the attempt ends with the connector-specific failure text and no login
    // is started.
    if (!skipUserConfirmation)
    {
      var connectorName = contract.GetDisplayName();
      if (!await PromptUserRequest(_interactiveAuthenticationStrings.ExternalAccessRequired, connectorName, _interactiveAuthenticationStrings.Continue, _interactiveAuthenticationStrings.Cancel))
      {
        return Result<OpenIdAuthenticationResult, string>.Failure(_interactiveAuthenticationStrings.AuthenticationFailure(connectorName));
      }
    }

    var parameters = contract.ExtraQueryParameters;
    // A supplied hint becomes the OIDC login_hint query parameter and overwrites any login_hint
    // already in the extra parameters.
    if (loginHint.TryGetValue(out var hint))
    {
      parameters["login_hint"] = hint;
    }

    // A null list of additional endpoint base addresses becomes an empty collection; the
    // validation and session flags are copied from the contract unchanged.
    var oidcConfiguration = new OidcConfiguration(
      contract.Authority,
      contract.ClientId,
      contract.Scopes,
      parameters,
      contract.AdditionalEndpointBaseAddresses ?? [],
      contract.ValidateEndpoints,
      contract.ValidateIssuerName,
      contract.ValidateTokenIssuerName,
      contract.PrivateSession,
      false
    );

    var loginResult = await _oidcLoginHandler.Authenticate(oidcConfiguration);
    // The handler's success record is rewrapped into the typed token classes, and its failure
    // keeps only the error message.
    return loginResult.Match(
      success => Result<OpenIdAuthenticationResult, string>.Success(new OpenIdAuthenticationResult(new AccessToken(success.AccessToken), new IdentityToken(success.IdentityToken), new RefreshToken(success.RefreshToken), success.AccessTokenExpiration)),
      failure => Result<OpenIdAuthenticationResult, string>.Failure(failure.ErrorMessage)
    );
  }

  public async Task<Result<OpenIdAuthenticationResult, string>> RefreshOpenIdAsync(RefreshToken refreshToken, OpenIdInteractiveAuthenticationContract contract)
  {
    try
    {
      // Refresh skips the field checks and the confirmation dialog; it rebuilds the configuration
      // without any login hint and has a newly created OIDC client redeem the refresh token.
      var oidcConfiguration = new OidcConfiguration(
        contract.Authority,
        contract.ClientId,
        contract.Scopes,
        contract.ExtraQueryParameters,
        contract.AdditionalEndpointBaseAddresses ?? [],
        contract.ValidateEndpoints,
        contract.ValidateIssuerName,
        contract.ValidateTokenIssuerName,
        contract.PrivateSession,
        false
      );

      var oidcClient = _oidcClientFactory.CreateClient(oidcConfiguration);
      var response = await oidcClient.RefreshAsync(refreshToken.Value);

      // HandleRefreshResult turns the raw refresh response into success or failure using the
      // injected TimeProvider; its outcome is mapped the same way as after an interactive login.
      var validatedResult = response.HandleRefreshResult(_timeProvider);
      return validatedResult.Match(
        success => Result<OpenIdAuthenticationResult, string>.Success(new OpenIdAuthenticationResult(new AccessToken(success.AccessToken), new IdentityToken(success.IdentityToken), new RefreshToken(success.RefreshToken), success.AccessTokenExpiration)),
        failure => Result<OpenIdAuthenticationResult, string>.Failure(failure.ErrorMessage)
      );
    }
    catch (Exception ex)
    {
      return Result<OpenIdAuthenticationResult, string>.Failure(ex.Message);
    }
  }

  public async Task<Result<InteractiveOAuthResult, string>> AuthenticateOAuthAsync(OAuthInteractiveAuthenticationContract contract, bool skipUserConfirmation, IMaybe<string> loginHint)
  {
    try
    {
      return await AuthenticateOAuthInternal(contract, skipUserConfirmation, loginHint);
    }
    catch (Exception ex)
    {
      return Result<InteractiveOAuthResult, string>.Failure(ex.Message);
    }
  }

  private async Task<Result<InteractiveOAuthResult, string>> AuthenticateOAuthInternal(OAuthInteractiveAuthenticationContract contract, bool skipUserConfirmation, IMaybe<string> loginHint)
  {
    // OAuth needs no Scopes, so only Authority and ClientId are checked, in that order, after the
    // same re-resolution as in the OpenID path.
    _interactiveAuthenticationStrings = _stringsResolver.Resolve<IInteractiveAuthenticationStrings>();

    if (string.IsNullOrWhiteSpace(contract.Authority))
    {
      return Result<InteractiveOAuthResult, string>.Failure(_interactiveAuthenticationStrings.MissingConfiguration("Authority"));
    }

    if (string.IsNullOrWhiteSpace(contract.ClientId))
    {
      return Result<InteractiveOAuthResult, string>.Failure(_interactiveAuthenticationStrings.MissingConfiguration("ClientId"));
    }

    if (!skipUserConfirmation)
    {
      var connectorName = contract.GetDisplayName();
      // The dialog body is the SignInTo text built from the connector name, whereas the OpenID
      // prompt shows the bare name.
      if (!await PromptUserRequest(_interactiveAuthenticationStrings.ExternalAccessRequired, _interactiveAuthenticationStrings.SignInTo(connectorName), _interactiveAuthenticationStrings.Continue, _interactiveAuthenticationStrings.Cancel))
      {
        return Result<InteractiveOAuthResult, string>.Failure(_interactiveAuthenticationStrings.AuthenticationFailure(connectorName));
      }
    }

    // A new random GUID for each attempt serves as the OAuth state; it travels through Construct
    // and comes back as construct.State for GetCodeFromResponse to compare with the browser
    // response.
    var state = Guid.NewGuid().ToString();

    var constructedInformation = OAuthHelper.Construct(contract, _callbackUrl, state, loginHint);

    // An empty result from Construct means no authorization URL could be built; that is reported
    // with its own message before any browser opens.
    if (!constructedInformation.TryGetValue(out var construct))
    {
      return Result<InteractiveOAuthResult, string>.Failure(_interactiveAuthenticationStrings.FailedConstructOAuthUrl);
    }

    // A cancelled browser flow becomes a failure with the login-was-cancelled text, and its
    // response is never parsed.
    var result = await _authInvoker.OpenBrowser(construct.Url, construct.UsePrivateSession);
    if (result.Cancelled)
    {
      return Result<InteractiveOAuthResult, string>.Failure(_interactiveAuthenticationStrings.LoginWasCancelled);
    }

    var resultFromResponse = OAuthHelper.GetCodeFromResponse(result.Response, construct.State, construct.Verifier, _callbackUrl);

    // Both branches are converted to the outer Result type, so whatever GetCodeFromResponse
    // reports is returned as it is.
    return resultFromResponse.Match<Result<InteractiveOAuthResult, string>>(success => success, failure => failure);
  }

  /// <summary>
  /// Returns true when the user picks the positive button, labelled GoToLogIn, and false for the
  /// button labelled Yes; a missing error message shows as an empty body.
  /// </summary>
  public async Task<bool> AskUserForRetry(string connectorName, IMaybe<string> errorMessage)
  {
    return await PromptUserRequest(_interactiveAuthenticationStrings.CancelLoginScreen(connectorName), errorMessage.TryGetValue(out var val) ? val : string.Empty, _interactiveAuthenticationStrings.GoToLogIn, _interactiveAuthenticationStrings.Yes);
  }

  public void PostSuccessMessage(string connectorName)
  {
    // Differs from PostErrorMessage only in its text and in passing false rather than true for
    // both boolean flags.
    _toastViewer.ShowToastMessage(null, _interactiveAuthenticationStrings.AuthenticationSuccessful(connectorName), false, false);
  }

  public void PostErrorMessage(string connectorName)
  {
    _toastViewer.ShowToastMessage(null, _interactiveAuthenticationStrings.AuthenticationFailure(connectorName), true, true);
  }

  public async Task<Result<InteractiveBaseAuthResult, string>> AuthenticateBasicAsync(BasicInteractiveAuthenticationContract basicContract)
  {
    try
    {
      return await AuthenticateBasicInternal(basicContract);
    }
    catch (Exception e)
    {
      return Result<InteractiveBaseAuthResult, string>.Failure(e.Message);
    }
  }

  private async Task<Result<InteractiveBaseAuthResult, string>> AuthenticateBasicInternal(BasicInteractiveAuthenticationContract basicContract)
  {
    // The stored user name is prefilled only when the contract allows it; otherwise the name field
    // opens empty.
    var username = basicContract.PrefillLoginHint ? basicContract.UserName : string.Empty;
    // RunContinuationsAsynchronously keeps the code after the await from running inline inside the
    // dialog callback; TrySetResult makes any callback after the first a no-op instead of an
    // exception.
    var promise = new TaskCompletionSource<Result<InteractiveBaseAuthResult, string>>(TaskCreationOptions.RunContinuationsAsynchronously);
    _dialogViewer.ShowBasicAuthenticationDialog(
      new BasicAuthDialogParameters(
        basicContract.GetDisplayName(),
        username,
        _basicAuthenticationStrings.Username,
        _basicAuthenticationStrings.Password,
        _basicAuthenticationStrings.LogIn,
        _basicAuthenticationStrings.Cancel
      ),
      (name, password) =>
      {
        promise.TrySetResult(Result<InteractiveBaseAuthResult, string>.Success(new InteractiveBaseAuthResult(name, password)));
      },
      () =>
      {
        promise.TrySetResult(Result<InteractiveBaseAuthResult, string>.Failure(_interactiveAuthenticationStrings.LoginWasCancelled));
      }
    );

    // Finishes only when one of the two callbacks fires.
    return await promise.Task;
  }


  /// <summary>
  /// Turns the callback-based question dialog into a Task&lt;bool&gt; (positive button true,
  /// negative false), with the same asynchronous-continuation and first-callback-wins rules as the
  /// basic-auth dialog.
  /// </summary>
  private Task<bool> PromptUserRequest(string title, string message, string positiveText, string negativeText)
  {
    var taskFactory = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

    _dialogViewer.ShowQuestionDialog(title, message,
      false,
      positiveText,
      negativeText,
      () => taskFactory.TrySetResult(true),
      () => taskFactory.TrySetResult(false),
      true
    );

    return taskFactory.Task;
  }
}
