/*
 * Declares how the presenter launches, restarts and stops applications and inboxes. Each launch
 * returns an AppLaunchResult, and stopping returns a result carrying a failure consequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using Client.Glossary;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl;

#nullable enable
public interface IApplicationService
{
    /// <summary>
    /// Several start methods here take an AppArchitectureType alongside the app id, unlike
    /// ISequentialAppService.
    /// </summary>
    Task<AppLaunchResult> StartApplication(AppId appId, AppArchitectureType architectureType, bool ignoreExpiredIfAllowed);

    /// <summary>
    /// Portal input arrives as script values with a read-only treasurer, while link input below
    /// arrives as plain string pairs.
    /// </summary>
    Task<AppLaunchResult> StartApplicationFromPortal(AppId appId, AppArchitectureType architectureType, IEnvironment<Value> inputParameters, IReadonlyTreasurer readonlyTreasurer);

    Task<AppLaunchResult> StartApplicationFromLink(AppId appId, AppArchitectureType architectureType, IReadOnlyDictionary<string, string> input, bool ignoreExpiredIfAllowed);

    Task<AppLaunchResult> OpenInbox(AppId inboxId);

    Task<AppLaunchResult> OpenInboxInDiagnosticMode(AppId inboxId);

    Task<AppLaunchResult> StartInboxTask(InboxTask task, bool ignoreExpiredIfAllowed);

    /// <summary>
    /// Diagnostic starts take either an exact version reference or, in the next method, just an app
    /// id for the latest version.
    /// </summary>
    Task<AppLaunchResult> StartApplicationInDiagnosticMode(AppVersionReference appVersionReference, AppArchitectureType architectureType, bool ignoreExpiredIfAllowed);

    Task<AppLaunchResult> StartApplicationWithLatestVersionInDiagnosticMode(AppId appId, AppArchitectureType architectureType, bool ignoreExpiredIfAllowed);

    Task<AppLaunchResult> RestartApplication(AppId appId, bool ignoreExpiredIfAllowed);

    /// <summary>
    /// The script start pins component versions per app id and passes a starting script string.
    /// </summary>
    Task<AppLaunchResult> StartApplicationWithScript(ApplicationPackageId appPackageId, AppId appId, AppContentKey contentKey, Dictionary<AppId, AppVersion> componentVersion, string startingScript);

    Task<ResultWithFailure<IFailureConsequence>> StopApplication(AppId appId);
}
#nullable restore
