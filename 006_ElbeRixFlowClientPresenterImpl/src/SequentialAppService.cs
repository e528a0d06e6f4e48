/*
 * Launches, resumes, restarts and stops local runs of apps and inbox tasks, and returns
 * AppLaunchResult values that carry either a launch outcome or a failure consequence. Every public
 * entry point first reads the client container from the state reader and returns a logged-out
 * error when there is none. Paused runs are looked up through the job manager by app id, or by
 * inbox app id and task key. Depending on the entry point, a paused run is either resumed or
 * stopped before a fresh run. A fresh run is prepared by the execution service and then started
 * locally by the job manager. Exceptions pass through TryToHandleCommonExceptions and then through
 * per-path mappings, and the diagnostic and script paths also add dev flags to the shared run
 * state when one is present.
 */
using System.Diagnostics.CodeAnalysis;
using Client.Core;
using Client.Core.Error;
using Client.Core.Execution;
using Client.Core.Inbox;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

/// <summary>
/// Apart from its injected collaborators it keeps no state. Each public method reads the session
/// and the paused jobs again, so it always acts on the current login and job list.
/// </summary>
public class SequentialAppService : ISequentialAppService
{
    private readonly IApplicationStateReader _stateReader;
    private readonly IExecutionService _executionService;
    private readonly IJobManager _jobManager;
    /// <summary>
    /// This run state is optional. When it holds no value, the dev-mode flags set by the diagnostic
    /// and script paths are skipped and the launch still succeeds.
    /// </summary>
    private readonly IMaybe<IExecutionRunState> _runState;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    /// <summary>
    /// Used only to build the runtime options for evaluating the starting script in
    /// StartApplicationWithScript.
    /// </summary>
    private readonly EngineRuntimeOptionsProvider _engineRuntimeOptionsProvider;

    /// <summary>
    /// Dependencies are stored as given, and none of them is checked for null.
    /// </summary>
    public SequentialAppService(
        IApplicationStateReader stateReader,
        IExecutionService executionService,
        IJobManager jobManager,
        IMaybe<IExecutionRunState> runState,
        ITranslatedStringsResolver translatedStringsResolver,
        EngineRuntimeOptionsProvider engineRuntimeOptionsProvider)
    {
        _stateReader = stateReader;
        _executionService = executionService;
        _jobManager = jobManager;
        _runState = runState;
        _translatedStringsResolver = translatedStringsResolver;
        _engineRuntimeOptionsProvider = engineRuntimeOptionsProvider;
    }

    // Starts the app from a link: any paused run of the app is stopped first, then a fresh run is
    // prepared from the link parameters and started.
    public async Task<AppLaunchResult> StartApplicationFromLink(
        AppId appId,
        IReadOnlyDictionary<string, string> input,
        bool ignoreExpiredIfAllowed)
    {
        //should not trigger but it may, ignore user logged out when clicking from app link
        var container = _stateReader.GetClientContainer();
        // A missing container means there is no logged-in session. IsNone is enough here because
        // this path never uses the container afterwards.
        if (container.IsNone())
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        // A link start never resumes. A paused run of the same app is stopped and replaced by a
        // fresh one, whereas StartApplication would resume it.
        var existingPausedAppIfAny = TryGetPausedApplication(appId, out var pausedApp);
        if (existingPausedAppIfAny)
        {
            await _jobManager.StopPausedExecution(pausedApp);
        }

        try
        {
            // ignoreMissingIfAllowed is fixed to false here, so missing link parameters surface as
            // LinkMissingRequiredStartParameterException and reach the catch below.
            var prepared = await _executionService.PrepareAppExecutionFromLink(
                appId,
                input,
                ignoreMissingIfAllowed: false,
                ignoreExpiredIfAllowed);

            await _jobManager.StartLocal(prepared);

            // The outcome is the new execution's identity plus the package id from its execution
            // context, which is the same pair ToSequentialOutcome builds.
            var outcome = new AppLaunchOutcome.SequentialAppPrepared(
                prepared.Execution.Identity,
                prepared.Execution.ExecutionContext.PackageId);
            return new AppLaunchResult(outcome);
        }
        // Missing or mismatched link parameters show the parameter error. The common
        // UnsupportedContractVersion / PreloadResourceNotDownloaded / dependencies-downloading handling
        // comes first, and an expired resource maps to the expired failure (as in StartApplication).
        catch (Exception e)
        {
            if (TryToHandleCommonExceptions(e, out var commonResponse))
                return commonResponse;

            var strings = _translatedStringsResolver.Resolve<IApplicationStrings>();
            switch (e)
            {
                // For both parameter cases the exception message is formatted into the translated
                // text, so the user sees which parameters were missing or mismatched.
                case LinkMissingRequiredStartParameterException:
                    return Error(strings.UnableToStartApplication,
                        string.Format(strings.UnableToRunApplicationDueToMissingParameters, e.Message));
                case LinkStartingParameterMismatchedException:
                    return Error(strings.UnableToStartApplication,
                        string.Format(strings.UnableToRunApplicationDueToMismatchedParameters, e.Message));
                case ResourceExpiredException expired:
                    return ToExpiredFailure(expired);
                default:
                    // Anything not mapped above is rethrown with throw;, which keeps the original
                    // exception and its stack trace.
                    throw;
            }
        }
    }
    
    /// <summary>
    /// Portal starts always pass ignoreExpiredIfAllowed as true, together with the caller's input
    /// parameters and treasurer.
    /// </summary>
    public Task<AppLaunchResult> StartApplicationFromPortal(AppId appId, IEnvironment<Value> inputParameters, IReadonlyTreasurer readonlyTreasurer)
    {
        return StartApplication(appId, inputParameters, ignoreExpiredIfAllowed: true, readonlyTreasurer);
    }

    public Task<AppLaunchResult> StartApplication(AppId appId, bool ignoreExpiredIfAllowed)
    {
        // No input parameters or treasurer are given. StartNewApplication turns the null
        // parameters into None, and the null treasurer is passed on unchanged.
        return StartApplication(appId, null, ignoreExpiredIfAllowed, null);
    }

    private async Task<AppLaunchResult> StartApplication(AppId appId, IEnvironment<Value>? inputParameters, bool ignoreExpiredIfAllowed, IReadonlyTreasurer? readonlyTreasurer)
    {
        var clientContainer = _stateReader.GetClientContainer();
        // The container is unwrapped here because the fresh path needs it to check for saved
        // errors.
        if (!clientContainer.TryGetValue(out var container))
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        // Single entry point: resume the paused app if one exists, else start it fresh
        // (the fresh path is the same PrepareAppExecution + StartLocal flow).
        if (TryGetPausedApplication(appId, out var pausedApp))
        {
            // A paused run takes priority over the arguments, so inputParameters,
            // ignoreExpiredIfAllowed and the treasurer play no part when resuming.
            var result = await ResumePausedApplication(pausedApp);
            return result;
        }

        var result1 = await StartNewApplication(container, appId, inputParameters, ignoreExpiredIfAllowed, readonlyTreasurer);
        return result1;
    }

    // Resume entry point: rebuild the execution via GetPausedExecution(pausedState) and hand it
    // to ResumePausedExecution.
    private async Task<AppLaunchResult> ResumePausedApplication(LocalRunningJobState pausedJobState)
    {
        try
        {
            // The stored job state is first rebuilt into an execution and then resumed. Both steps
            // share one try, so a failure in either is reported the same way.
            var paused = await _executionService.GetPausedExecution(pausedJobState);
            await _jobManager.ResumePausedExecution(paused);
        }
        catch (Exception e)
        {
            if (TryToHandleCommonExceptions(e, out var commonResponse))
                return commonResponse;

            // Unlike the start paths, every other exception is turned into the generic resume
            // error instead of being rethrown.
            return ErrorResultFromAppStrings(x => x.UnableToResumePausedAppText);
        }

        // Same outcome as the normal start, from the job id + package id.
        var outcome = ToSequentialOutcome(pausedJobState);
        // The outcome comes from the stored job state, using its execution id and package id,
        // rather than from the rebuilt execution.
        return new AppLaunchResult(outcome);
    }
    private async Task<AppLaunchResult> StartNewApplication(IClientStateContainer container, AppId appId, IEnvironment<Value>? inputParameters, bool ignoreExpiredIfAllowed, IReadonlyTreasurer? readonlyTreasurer)
    {
        // HasAppErrors also returns true when the app is missing from state, so an unknown app
        // gets the saved-errors message before any preparation starts.
        if (HasAppErrors(container, appId))
            return ErrorResultFromAppStrings(x => x.CantStartApplicationSavedErrorsText);

        try
        {
            // No explicit version is requested and the error handler is not shown. The diagnostic
            // path passes showErrorHandler as true instead.
            var prepared = await _executionService.PrepareAppExecution(
                appId,
                new None<AppVersion>(),
                inputParameters: inputParameters is not null ? new Some<IEnvironment<Value>>(inputParameters) : new None<IEnvironment<Value>>(),
                showErrorHandler: false,
                ignoreExpiredIfAllowed: ignoreExpiredIfAllowed,
                readonlyTreasurer: readonlyTreasurer);

            // The job starts only after preparation returns, so a throw during preparation leaves
            // nothing started.
            await _jobManager.StartLocal(prepared);

            var outcome = ToSequentialOutcome(prepared);
            return new AppLaunchResult(outcome);
        }
        catch (Exception e)
        {
            if (TryToHandleCommonExceptions(e, out var commonResponse))
                return commonResponse;

            switch (e)
            {
                // Expired resources are handled after the common checks. An ignorable expiry
                // becomes ContinueWithoutUpdate rather than an error message.
                case ResourceExpiredException expired:
                    return ToExpiredFailure(expired);
                default:
                    throw;
            }
        }
    }
    
    /// <summary>
    /// Nothing here is awaited, so every result is wrapped with Task.FromResult to fit the
    /// asynchronous signature.
    /// </summary>
    public Task<AppLaunchResult> OpenInbox(AppId inboxId)
    {
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return Task.FromResult(ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText));
        
        if (HasAppErrors(container, inboxId))
            return Task.FromResult(ErrorResultFromAppStrings(x => x.CantOpenInboxSavedWithErrorsText));

        // The state lookup returns a pair: the first item's id and the second item's version id
        // make up the InboxOpened outcome.
        if (!container.GetState().FindApp(inboxId).TryGetValue(out var app))
            return Task.FromResult(ErrorResultFromAppStrings(x => x.CantOpenInboxSavedWithErrorsText));

        // No execution is prepared or started here: only the inbox version and its package are returned.
        return Task.FromResult(new AppLaunchResult(new AppLaunchOutcome.InboxOpened(new AppVersionReference(inboxId, app.Item2.VersionId), app.Item1.Id)));
    }

    /// <summary>
    /// Opens the inbox in diagnostic (dev) mode: opens it as usual and, when that succeeds, flags the
    /// run state as dev mode limited to the latest version.
    /// </summary>
    public async Task<AppLaunchResult> OpenInboxInDiagnosticMode(AppId inboxId)
    {
        var result = await OpenInbox(inboxId);
        // Flags are added only when a run state exists and the open succeeded. The bitwise OR
        // keeps any flags that were already set.
        if (_runState.TryGetValue(out var runState)
            && result.TryGetSuccess(out var outcome))
        {
            runState.RunMode |= RunMode.Dev | RunMode.DevLatestOnly;
        }

        return result;
    }

    public async Task<AppLaunchResult> StartInboxTask(InboxTask task, bool ignoreExpiredIfAllowed)
    {
        //should not trigger but it may, ignore user logged out when clicking from Inbox task link
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        // Paused inbox-task jobs are keyed by the inbox app id and the task key, so different
        // tasks of one inbox are tracked separately.
        var existingPausedTaskIfAny = await _jobManager
            .FindLocalRunningInboxTaskJob(task.InboxAppReference.AppId, task.Key);
        
        if (existingPausedTaskIfAny.TryGetValue(out var pausedTask))
        {
            // Resuming skips the saved-errors check that applies to a new task, and
            // ignoreExpiredIfAllowed is not passed on.
            var result = await ResumePausedInboxTask(task, pausedTask);
            return result;
        }
        else
        {
            var result = await StartNewInboxTask(container, task, ignoreExpiredIfAllowed);
            return result;
        }
    }

    private async Task<AppLaunchResult> ResumePausedInboxTask(InboxTask task, LocalRunningJobState pausedInboxTaskState)
    {
        var paused = await _executionService.GetPausedExecution(pausedInboxTaskState);
        await _jobManager.ResumePausedExecution(paused);

        // The outcome reuses the task's inbox reference and the stored execution id, with the
        // package id taken from the rebuilt execution. It is returned where an AppLaunchResult is
        // expected, through an implicit conversion.
        return new AppLaunchOutcome.InboxTaskPrepared(
            task.InboxAppReference,
            paused.Execution.ExecutionContext.PackageId,
            pausedInboxTaskState.ExecutionId);
    }

    private async Task<AppLaunchResult> StartNewInboxTask(IClientStateContainer container, InboxTask task, bool ignoreExpiredIfAllowed)
    {
        if (HasAppErrors(container, task.InboxAppReference.AppId))
            return ErrorResultFromAppStrings(x => x.CantStartInboxTaskSavedWithErrorsText);

        try
        {
            // The task is prepared from its inbox reference and key. StartLocalTask then receives
            // the task details copied by ConvertToMetadata.
            var prepared = await _executionService.PrepareInboxTaskExecution(task.InboxAppReference, task.Key, ignoreExpiredIfAllowed);
            await _jobManager.StartLocalTask(prepared, ConvertToMetadata(task));

            return new AppLaunchOutcome.InboxTaskPrepared(
                task.InboxAppReference,
                prepared.Execution.ExecutionContext.PackageId,
                prepared.Execution.Identity);
        }
        catch (Exception e)
        {
            if (TryToHandleCommonExceptions(e, out var commonResponse))
                return commonResponse;

            switch (e)
            {
                case ResourceExpiredException expired:
                    // This mirrors ToExpiredFailure, but a non-ignorable expiry uses the
                    // inbox-task wording instead of the app wording.
                    if (expired.IsIgnorable)
                        return new UnhandledConsequence(UnhandledErrorType.ContinueWithoutUpdate);

                    var strings = _translatedStringsResolver.Resolve<IApplicationStrings>();
                    return Error(strings.ExpiredLocalData, strings.ExpiredInboxTaskNotAllowExpiredMessage);
                // When the task's app version is not stored locally, the result is a dedicated
                // unhandled consequence instead of an error message.
                case AppVersionNotFoundException:
                    return new UnhandledConsequence(UnhandledErrorType.InboxTaskAppDataNotFoundLocally);
                default:
                    throw;
            }
        }
    }
    
    public Task<AppLaunchResult> StartApplicationInDiagnosticMode(AppId appId, bool ignoreExpiredIfAllowed)
    {
        // This is the latest-version form: no version is given, and allowPaused is true, which
        // only keeps DevLatestOnly from being added.
        return InternalStartApplicationInDiagnosticMode(
            appId: appId,
            appVersion: new None<AppVersion>(),
            ignoreExpiredIfAllowed: ignoreExpiredIfAllowed,
            allowPaused: true);
    }

    /// <summary>
    /// Diagnostic-run an app at the exact <paramref name="appVersionReference"/>. Paused runs are not
    /// allowed in this mode.
    /// </summary>
    public async Task<AppLaunchResult> StartApplicationWithVersionInDiagnosticMode(AppVersionReference appVersionReference, bool ignoreExpiredIfAllowed)
    {
        var result = await InternalStartApplicationInDiagnosticMode(
            appVersionReference.AppId,
            appVersion: new Some<AppVersion>(appVersionReference.AppVersion),
            ignoreExpiredIfAllowed: ignoreExpiredIfAllowed,
            allowPaused: false);
        return result;
    }

    // Shared diagnostic-run body for the latest-version and version-specific forms.
    private async Task<AppLaunchResult> InternalStartApplicationInDiagnosticMode(
        AppId appId, IMaybe<AppVersion> appVersion, bool ignoreExpiredIfAllowed, bool allowPaused)
    {
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        // Stop a paused run of this app first, so the diagnostic run always starts fresh.
        if (TryGetPausedApplication(appId, out var pausedApp))
        {
            await _jobManager.StopPausedExecution(pausedApp);
        }

        // An app missing from state is reported with the application saved-errors text, because
        // without its record the IsInbox flag is unavailable.
        if (!container.GetState().FindApp(appId).TryGetValue(out var found))
            return ErrorResultFromAppStrings(x => x.CantStartApplicationSavedErrorsText);

        // For a record with errors, its IsInbox flag picks the inbox wording or the application
        // wording.
        if (found.Item2.HasErrors)
            return ErrorResultFromAppStrings(found.Item2.IsInbox
                ? x => x.CantOpenInboxSavedWithErrorsText
                : x => x.CantStartApplicationSavedErrorsText);

        try
        {
            // The error handler is shown and no input parameters or treasurer are passed.
            // appVersion is None for the latest version or Some for an exact one.
            var prepared = await _executionService.PrepareAppExecution(
                appId,
                appVersion,
                inputParameters: Actually.No<IEnvironment<Value>>(),
                showErrorHandler: true,
                ignoreExpiredIfAllowed: ignoreExpiredIfAllowed,
                readonlyTreasurer: null);
            await _jobManager.StartLocal(prepared);

            // Flag diagnostic (dev) mode.
            if (_runState.TryGetValue(out var runState))
            {
                runState.RunMode |= RunMode.Dev; //running in dev mode in general
                // allowPaused does not affect the stop above, which runs in both forms; it only
                // decides whether DevLatestOnly is added.
                if (!allowPaused)
                {
                    runState.RunMode |= RunMode.DevLatestOnly; //cannot run paused apps - only latest version
                }
            }

            // Here the package id comes from the first item of the state record, not from the
            // prepared execution's context.
            var outcome = new AppLaunchOutcome.SequentialAppPrepared(
                prepared.Execution.Identity,
                found.Item1.Id);
            return new AppLaunchResult(outcome);
        }
        catch (Exception e)
        {
            if (TryToHandleCommonExceptions(e, out var commonResponse))
                return commonResponse;

            switch (e)
            {
                case ResourceExpiredException expired:
                    return ToExpiredFailure(expired);
                default:
                    throw;
            }
        }
    }

    public async Task<AppLaunchResult> RestartApplication(AppId appId, bool ignoreExpiredIfAllowed)
    {
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        if (TryGetPausedApplication(appId, out var pausedApp))
        {
            await _jobManager.StopPausedExecution(pausedApp);
        }

        // StartApplication checks the session again and resumes only if FindLocalRunningJob still
        // reports a paused job; otherwise it starts fresh.
        return await StartApplication(appId, ignoreExpiredIfAllowed);
    }
    
    public async Task<AppLaunchResult> StartApplicationWithScript(ApplicationPackageId appPackageId, AppId appId, AppContentKey contentKey, Dictionary<AppId, AppVersion> componentVersion, string startingScript)
    {
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return ErrorResultFromAppStrings(x => x.NoSessionUserLoggedOutText);

        if (TryGetPausedApplication(appId, out var pausedApp))
        {
            await _jobManager.StopPausedExecution(pausedApp);
        }

        // The script is parsed and evaluated before the try block, with empty value and module
        // environments and no cancellation. A failure here is not caught by the catch below.
        var inputValue = await global::ElbeRix.Flow.Engine.Scripting.FlowExpressionExtensions
            .Evaluate(
                ExpressionParser.Instance.ParseExpression(startingScript),
                EmptyEnvironment<Value>.Instance,
                EmptyEnvironment<IModule<Value>>.Instance,
                _engineRuntimeOptionsProvider.CreateRuntimeOptions(),
                CancellationToken.None);
        IEnvironment<Value> env = EmptyEnvironment<Value>.Instance;
        // Only a record result becomes input, with its fields forming the environment. Any other
        // result leaves the environment empty.
        if (inputValue.IsRecord(out var record))
        {
            env = new DictionaryEnvironment<Value>(record, true);
        }

        try
        {
            // The component run uses the caller's package id, content key and version map
            // directly, without looking the app up in state, so no saved-errors check applies.
            var prepared = await _executionService.PrepareComponentExecution(
                appPackageId,
                appId,
                contentKey,
                env.ToSome(),
                componentVersion);

            await _jobManager.StartLocal(prepared);

            // Flag diagnostic (dev) mode, latest version only.
            if (_runState.TryGetValue(out var runState))
            {
                runState.RunMode |= RunMode.Dev;
                runState.RunMode |= RunMode.DevLatestOnly;
            }

            return new(new AppLaunchOutcome.ScriptRun(prepared.Execution.Identity));
        }
        catch (UnsupportedContractVersionException)
        {
            // Only the unsupported-contract case is mapped here, and any other exception
            // propagates to the caller.
            return ErrorResultFromAppStrings(x => x.UnableToRunApplicationDueToVersion);
        }
    }
    
    /// <summary>
    /// Stopping reports success whether or not a paused run existed; only a missing session makes
    /// it fail.
    /// </summary>
    public async Task<ResultWithFailure<IFailureConsequence>> StopApplication(AppId appId)
    {
        var clientContainer = _stateReader.GetClientContainer();
        if (!clientContainer.TryGetValue(out var container))
            return ErrorFromAppStrings(x => x.NoSessionUserLoggedOutText);

        if (TryGetPausedApplication(appId, out var pausedApp))
        {
            await _jobManager.StopPausedExecution(pausedApp);
        }
        return ResultWithFailure<IFailureConsequence>.Success();
    }
    
    private bool TryGetPausedApplication(AppId appId, [NotNullWhen(true)] out LocalRunningJobState? pausedState)
    {
        // NotNullWhen(true) lets callers use pausedState without a null check after a true result.
        return _jobManager.FindLocalRunningJob(appId).TryGetValue(out pausedState);
    }

    private static bool HasAppErrors(IClientStateContainer stateContainer, AppId appId)
    {
        // For example, a found app with HasErrors false gives false, a found app with errors gives
        // true, and a missing app falls to Otherwise(true) and also gives true.
        return stateContainer.GetState().FindApp(appId).Select(x => x.Item2.HasErrors).Otherwise(true);
    }
    
    /// <summary>
    /// Most catch blocks call this first, so these three exceptions get the same message
    /// everywhere, always with an empty title. A false result with a null response hands the
    /// exception back to the caller's own mapping.
    /// </summary>
    private bool TryToHandleCommonExceptions(Exception exception, [NotNullWhen(true)] out AppLaunchResult? errorResponse)
    {
        var strings = _translatedStringsResolver.Resolve<IApplicationStrings>();
        switch (exception)
        {
            case UnsupportedContractVersionException:
                errorResponse = Error(string.Empty, strings.UnableToRunApplicationDueToVersion);
                return true;
            case PreloadResourceNotDownloadedException:
                errorResponse = Error(string.Empty, strings.DownloadLocalDataRequiredText);
                return true;
            case AppDependenciesIsDownloadingException:
                errorResponse = Error(string.Empty, strings.UnableToRunApplicationDueToDependenciesIsDownloading);
                return true;
            default:
                errorResponse = null;
                return false;
        }
    }

    private AppLaunchResult ToExpiredFailure(ResourceExpiredException ex)
    {
        // An ignorable expiry lets the caller continue with the existing local data instead of
        // failing. Otherwise the expired-app message is shown.
        if (ex.IsIgnorable)
            return new UnhandledConsequence(UnhandledErrorType.ContinueWithoutUpdate);

        var strings = _translatedStringsResolver.Resolve<IApplicationStrings>();
        return Error(strings.ExpiredLocalData, strings.ExpiredAppNotAllowExpiredMessage);
    }
    
    private AppLaunchResult ErrorResultFromAppStrings(Func<IApplicationStrings, string> getErrorMessage)
    {
        return new AppLaunchResult(ErrorFromAppStrings(getErrorMessage));
    }
    /// <summary>
    /// The selector picks one message from the resolved strings, while the title and the third
    /// field stay empty.
    /// </summary>
    private ErrorMessageConsequence ErrorFromAppStrings(Func<IApplicationStrings, string> getErrorMessage)
    {
        return new ErrorMessageConsequence(string.Empty, getErrorMessage(_translatedStringsResolver.Resolve<IApplicationStrings>()), string.Empty);
    }
    
    /// <summary>
    /// Used where a title is needed or where the strings have already been resolved.
    /// </summary>
    private static AppLaunchResult Error(string title, string message)
    {
        return new AppLaunchResult(new ErrorMessageConsequence(title, message, string.Empty));
    }
    
    private static AppLaunchOutcome.SequentialAppPrepared ToSequentialOutcome(PreparedExecution prepared)
    {
        // Builds the fresh-run outcome from the prepared execution's identity and the package id
        // in its context.
        return new AppLaunchOutcome.SequentialAppPrepared(
            prepared.Execution.Identity,
            prepared.Execution.ExecutionContext.PackageId);
    }

    // Successful-launch outcome from a paused execution record: the job id + package id.
    // Mirrors ToSequentialOutcome for the fresh path.
    private static AppLaunchOutcome.SequentialAppPrepared ToSequentialOutcome(LocalRunningJobState paused)
    {
        return new AppLaunchOutcome.SequentialAppPrepared(paused.ExecutionId, paused.ApplicationPackageId);
    }

    private static InboxTaskMetadata ConvertToMetadata(InboxTask task)
    {
        // Copies the task's fields in the constructor's order so they can be passed to
        // StartLocalTask alongside the prepared execution.
        return new InboxTaskMetadata(task.Key, task.TimeStamp, task.Title, task.Description, task.IsImportant, task.IsPaused);
    }
}
