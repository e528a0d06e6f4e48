/*
 * Answers a presenter's questions about starting a diagnostic session: whether the current sign-in
 * can host one, what is known about an app, the session's setup data, whether an app is loaded,
 * and which incoming link asks for a session. Session state, application state and customer
 * environments are read fresh on each call; nothing is cached here. Problems come back as
 * translated message strings inside Maybe, Result or Response values. Link events are forwarded
 * through OnNewSessionRequest. The link provider is subscribed to only while that event has
 * subscribers, which _subscriptionsCount tracks.
 */
using Client.Core;
using Client.Core.Applications;
using Client.Core.Diagnostic;
using Client.Core.Execution;
using Client.Core.Failures;
using Client.Core.Session;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticConnectionBridge : IDiagnosticConnectionQuerist
{
    private readonly IApplicationStateReader _applicationStateReader;
    private readonly ICustomerEnvironmentsProvider _environmentsProvider;
    private readonly IReloadService _reloadService;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly IDiagnosticSessionDataFetcher _diagnosticSessionDataFetcher;
    private readonly ILinkProvider _linkProvider;
    private readonly ISessionStateReader _sessionStateReader;
    /// <summary>
    /// Backing delegate for the custom OnNewSessionRequest event; it is raised only from
    /// OnNewNewLinkRequest.
    /// </summary>
    private event EventHandler<IDiagnosticSessionRequest>? _onNewSessionRequest;
    /// <summary>
    /// Count of OnNewSessionRequest subscribers. The link-provider handler is attached when the
    /// count goes from 0 to 1 and detached when it returns to 0.
    /// </summary>
    private int _subscriptionsCount;
    /// <summary>
    /// Placed in a request in place of a session id when the link is malformed; unlike the other
    /// messages, it is not resolved through the translation resolver.
    /// </summary>
    private const string MalformedLinkErrorMessage = "Unable to start the diagnostic session due to malformed link";

    public DiagnosticConnectionBridge(
        ISessionStateReader sessionStateReader,
        IApplicationStateReader applicationStateReader,
        ICustomerEnvironmentsProvider environmentsProvider,
        IReloadService reloadService,
        ITranslatedStringsResolver translatedStringsResolver,
        IDiagnosticSessionDataFetcher diagnosticSessionDataFetcher, ILinkProvider linkProvider)
    {
        _reloadService = reloadService;
        _translatedStringsResolver = translatedStringsResolver;
        _diagnosticSessionDataFetcher = diagnosticSessionDataFetcher;
        _linkProvider = linkProvider;
        _sessionStateReader = sessionStateReader;
        _applicationStateReader = applicationStateReader;
        _environmentsProvider = environmentsProvider;
    }

    /// <summary>
    /// Runs three checks in order: signed in, right organization, dev environment. It returns the
    /// first failing check's message. None means the session can host the diagnostic session. The
    /// later checks read state, so they only run after the sign-in check has passed.
    /// </summary>
    public IMaybe<string> GetInvalidSessionErrors(OrganizationId id)
    {
        if (!_sessionStateReader.GetState().TryGetValue(out var state))
        {
            return _translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().UserIsNotSignedIntoOrganizationText.ToSome();
        }

        // The org name for the message comes from the known environments. If an environment with
        // this id is named "Sales", the formatted text gets "Sales" as its argument. If no
        // environment matches, the designer variant is used without formatting.
        if (state.CustomerEnvironment.Organization != id)
        {
            return _environmentsProvider.GetEnvironments()
                .Where(x => x.Organization == id)
                .Select(x => x.OrganizationName)
                .FirstOrNone()
                .Select(org => string.Format(_translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().ClientIsNotSignedIntoCorrectOrganizationText, org))
                .Otherwise(_translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().ClientIsNotSignedIntoCorrectOrganizationDesignerText)
                .ToSome();
        }

        if (!state.IsDev())
        {
            return _translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().ClientIsNotSignedIntoDevText.ToSome();
        }

        return Actually.No<string>();
    }

    /// <summary>
    /// Gives false when there is no client container or the app is not found; Item2 is the second
    /// element of the tuple that FindApp yields.
    /// </summary>
    public bool IsInbox(AppId id) =>
        _applicationStateReader.GetClientContainer()
            .Bind(container => container.GetState().FindApp(id))
            .SelectOrFalse(x => x.Item2.IsInbox);

    /// <summary>
    /// Falls back to AppArchitectureType.Unknown when either the client container or the app is
    /// missing.
    /// </summary>
    public AppArchitectureType GetAppArchitectureType(AppId appId) =>
        _applicationStateReader.GetClientContainer()
            .Bind(container => container.GetState().FindApp(appId))
            .Select(x => x.Item2.Architecture)
            .Otherwise(AppArchitectureType.Unknown);

    /// <summary>
    /// Copies the session fields one to one, except that breakpoints are reduced to a list of their
    /// step ids.
    /// </summary>
    private static ElbeRix.Flow.Client.Presenter.Execution.Diagnostic.DiagnosticSessionSetup ToDebugSessionData(DiagnosticSessionData diagnosticSessionData) =>
        new(diagnosticSessionData.OrganizationId, diagnosticSessionData.Id, diagnosticSessionData.VersionId, diagnosticSessionData.PackageId, diagnosticSessionData.AssetVersions, diagnosticSessionData.HasStartParameters, diagnosticSessionData.IsComponent, diagnosticSessionData.Breakpoints.Select(x => x.StepId).ToList());

    /// <summary>
    /// Maps the fetcher's success to a setup record and its failure to a readable message; the
    /// casts pick the Result conversions for each side.
    /// </summary>
    public async Task<Result<DiagnosticSessionSetup, string>> FetchDebugSessionData(DiagnosticSessionId sessionId)
    {
        var result = await _diagnosticSessionDataFetcher.Fetch(sessionId);
        return result.Match(
            result => (Result<DiagnosticSessionSetup, string>)ToDebugSessionData(result), 
            failure => (Result<DiagnosticSessionSetup, string>)ResolveFailureMessage(failure));
    }

    /// <summary>
    /// Builds "title: body" from the failure's context and reason. For a known
    /// DiagnosticSessionNotFound reason, a hint is added after a space.
    /// </summary>
    private string ResolveFailureMessage(OperationFailure failure)
    {
        var factory = new FailureMessageFactory(_translatedStringsResolver);
        
        var title = factory.CreateTitle(failure.OperationContext);
         
        var body = factory.CreateBody(failure.FailureReason);

        var message = $"{title}: {body}";
        if (failure.FailureReason is FailureReason.Known
            {
                Kind: KnownReasonKind.DiagnosticSessionNotFound
            })
        {
            return $"{message} {_translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().DiagnosticSessionNotFoundHintText}";
        }

        return message;
    }

    public Task<Response> EnsureAppLoaded(AppId appId) =>
        FindAppAndReloadIfMissing(appId);

    /// <summary>
    /// Without a client container it fails at once. If the app is already present, it succeeds
    /// without reloading. Otherwise it reloads the packages and looks again. The reload runs with
    /// CancellationToken.None, so it cannot be cancelled from here.
    /// </summary>
    private async Task<Response> FindAppAndReloadIfMissing(AppId appId)
    {
        var container = _applicationStateReader.GetClientContainer();
        if (!container.TryGetValue(out var innerContainer))
        {
            return Response.FailureFromMessage(string.Empty, _translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().CantStartApplicationWithoutSessionText);
        }

        if (innerContainer.GetState().FindApp(appId).IsSome())
        {
            return Response.Success();
        }

        var result = await _reloadService.ReloadPackages(innerContainer, CancellationToken.None);

        // A reload can succeed and still not contain the app, so the lookup is repeated. A failed
        // reload becomes a response built by the failure factory.
        return result.Match(_ => innerContainer.GetState().FindApp(appId).IsSome()
                ? Response.Success()
                : Response.FailureFromMessage(string.Empty, _translatedStringsResolver.Resolve<IDiagnosticConnectionStrings>().UnableToFindApplicationForDiagnosticSessionText),
            (failure) => new FailureMessageFactory(_translatedStringsResolver).CreateFailureResponse(failure));
    }

    /// <summary>
    /// Pulls the current link on demand. Links of any other kind, and the absence of a link, give
    /// None.
    /// </summary>
    public IMaybe<IDiagnosticSessionRequest> GetDiagnosticSessionRequest()
    {
        if (_linkProvider.GetLink().TryGetValue(out var link))
        {
            if (link.Link is DiagnosticSessionLink diagnosticSessionLink)
            {
                return new Some<IDiagnosticSessionRequest>(new DiagnosticSessionRequest(diagnosticSessionLink.SessionId, link));
            }

            if (link.Link is MalformedDiagnosticSessionLink)
            {
                return new Some<IDiagnosticSessionRequest>(new DiagnosticSessionRequest(MalformedLinkErrorMessage, link));
            }
        }

        return new None<DiagnosticSessionRequest>();
    }

    public event EventHandler<IDiagnosticSessionRequest>? OnNewSessionRequest
    {
        add
        {
            // Interlocked keeps the count consistent across threads, so only the first subscriber
            // registers the forwarding handler with the link provider.
            if(Interlocked.Increment(ref _subscriptionsCount) == 1)
            {
                _linkProvider.OnNewLink += OnNewNewLinkRequest;
            }

            _onNewSessionRequest += value;
        }
        remove
        {
            // Removing the last subscriber detaches the forwarding handler from the link provider.
            if (Interlocked.Decrement(ref _subscriptionsCount) == 0)
            {
                _linkProvider.OnNewLink -= OnNewNewLinkRequest;
            }

            _onNewSessionRequest -= value;
        }
    }

    /// <summary>
    /// The push counterpart of GetDiagnosticSessionRequest, with the same mapping. Other link kinds
    /// are ignored, and with no subscribers the null-conditional invoke does nothing.
    /// </summary>
    private void OnNewNewLinkRequest(object? sender, LinkEvent linkEvent)
    {
        if (linkEvent.Link is DiagnosticSessionLink diagnosticSessionLink)
        {
            _onNewSessionRequest?.Invoke(this, new DiagnosticSessionRequest(diagnosticSessionLink.SessionId, linkEvent));
            return;
        }

        if (linkEvent.Link is MalformedDiagnosticSessionLink)
        {
            _onNewSessionRequest?.Invoke(this, new DiagnosticSessionRequest(MalformedLinkErrorMessage, linkEvent));
            return;
        }
    }

    public IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId appId) =>
        _applicationStateReader.MatchJobState(() => throw new NotImplementedException(), c => c.GetStorageState()).GetExecutionId(appId);
}
