using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

/// <summary>
/// Describes what the Launcher should open. One record per target kind (application / inbox /
/// inbox task); every kind carries its full launch context.
/// </summary>
public abstract record LaunchRequest
{
    /// <summary>Start the latest runtime version of an application.</summary>
    /// <param name="AppId">Application id.</param>
    /// <param name="ArchitectureType">UI architecture mode.</param>
    public sealed record StartApplication(AppId AppId, AppArchitectureType ArchitectureType)
        : LaunchRequest;

    /// <summary>Start the latest version of an application with diagnostic mode explicitly enabled.</summary>
    /// <param name="AppId">Application id.</param>
    /// <param name="ArchitectureType">UI architecture mode.</param>
    public sealed record StartApplicationWithLatestVersionInDiagnosticMode(
        AppId AppId,
        AppArchitectureType ArchitectureType) : LaunchRequest;

    /// <summary>Start an application with explicit serialized parameters (deep link).</summary>
    /// <param name="AppId">Application id.</param>
    /// <param name="Parameters">Serialized parameters to pass.</param>
    /// <param name="ArchitectureType">UI architecture mode.</param>
    public sealed record StartApplicationFromLink(
        AppId AppId,
        System.Collections.Generic.IReadOnlyDictionary<string, string> Parameters,
        AppArchitectureType ArchitectureType) : LaunchRequest;

    /// <summary>Start a specific application version in diagnostic mode.</summary>
    /// <param name="AppRef">Application id + version reference.</param>
    /// <param name="ArchitectureType">UI architecture mode.</param>
    public sealed record StartApplicationInDiagnosticMode(
        AppVersionReference AppRef,
        AppArchitectureType ArchitectureType) : LaunchRequest;

    /// <summary>Restart the latest runtime version of an application.</summary>
    /// <param name="AppId">Application id.</param>
    public sealed record RestartApplication(AppId AppId) : LaunchRequest;

    /// <summary>Open the latest runtime version of an inbox application.</summary>
    /// <param name="InboxId">Inbox application id.</param>
    public sealed record OpenInbox(AppId InboxId) : LaunchRequest;
    ///<summary>Open an inbox application in diagnostic mode.</summary>
    /// <param name="InboxId">The Id of the application being started.</param>
    public sealed record OpenInboxInDiagnosticMode(AppId InboxId) : LaunchRequest;

    /// <summary>Start an inbox task via its created application.</summary>
    /// <param name="Task">Inbox task descriptor.</param>
    public sealed record StartInboxTask(InboxTask Task) : LaunchRequest;

    /// <summary>Start a runtime application and execute a script payload.</summary>
    /// <param name="PackageId">Loaded application package id.</param>
    /// <param name="AppId">Application id.</param>
    /// <param name="ContentKey">Content key used in runtime navigation.</param>
    /// <param name="ComponentVersions">Component versions used to start runtime components.</param>
    /// <param name="Script">Javascript that should be executed after startup.</param>
    public sealed record StartApplicationWithScript(
        ApplicationPackageId PackageId,
        AppId AppId,
        AppContentKey ContentKey,
        System.Collections.Generic.Dictionary<AppId, AppVersion> ComponentVersions,
        string Script) : LaunchRequest;

    /// <summary>Start from dynamic deep-link params for given app id.</summary>
    /// <param name="AppId">Application id.</param>
    public sealed record StartFromDeepLink(AppId AppId) : LaunchRequest;
}
