/*
 * Mirrors IApplicationService without architecture types, covering app, portal, link, inbox,
 * diagnostic, restart and script starts, plus stop.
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

public interface ISequentialAppService
{
    Task<AppLaunchResult> StartApplication(AppId appId, bool ignoreExpiredIfAllowed);
    /// <summary>
    /// Takes just an app id, while StartApplicationWithVersionInDiagnosticMode below pins an exact
    /// version.
    /// </summary>
    Task<AppLaunchResult> StartApplicationInDiagnosticMode(AppId appId, bool ignoreExpiredIfAllowed);
    /// <summary>
    /// Portal starts carry script-value inputs and a read-only treasurer and, like the
    /// inbox-opening and script starts, no expiry flag.
    /// </summary>
    Task<AppLaunchResult> StartApplicationFromPortal(AppId appId, IEnvironment<Value> inputParameters, IReadonlyTreasurer readonlyTreasurer);
    Task<AppLaunchResult> StartApplicationFromLink(AppId appId, IReadOnlyDictionary<string, string> input, bool ignoreExpiredIfAllowed);
    Task<AppLaunchResult> OpenInbox(AppId inboxId);
    Task<AppLaunchResult> OpenInboxInDiagnosticMode(AppId inboxId);
    Task<AppLaunchResult> StartInboxTask(InboxTask task, bool ignoreExpiredIfAllowed);
    Task<AppLaunchResult> StartApplicationWithVersionInDiagnosticMode(AppVersionReference appVersionReference, bool ignoreExpiredIfAllowed);
    Task<AppLaunchResult> RestartApplication(AppId appId, bool ignoreExpiredIfAllowed);
    /// <summary>
    /// Component versions are fixed per app id for the script start.
    /// </summary>
    Task<AppLaunchResult> StartApplicationWithScript(ApplicationPackageId appPackageId, AppId appId, AppContentKey contentKey, Dictionary<AppId, AppVersion> componentVersion, string startingScript);
    Task<ResultWithFailure<IFailureConsequence>> StopApplication(AppId appId);
}
#nullable restore
