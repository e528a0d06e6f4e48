/*
 * Immutable setup data for a diagnostic run: app identity, version, package, asset versions,
 * start-parameter and component flags, and breakpoint steps.
 */
using System.Collections.Generic;

using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record DiagnosticSessionSetup(
    OrganizationId      OrganizationId,
    AppId               Id,
    AppVersion          VersionId,
    ApplicationPackageId PackageId,
    Dictionary<AppId, AppVersion> AssetVersions,
    bool                HasStartParameters,
    bool                IsComponent,
    List<StepId>        Breakpoints
);
