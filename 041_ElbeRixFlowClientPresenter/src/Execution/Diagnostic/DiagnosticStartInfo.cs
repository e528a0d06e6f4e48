/*
 * Value-type record holding the app, version, package and component versions used to start
 * diagnostics.
 */
using System.Collections.Generic;

using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record struct DiagnosticStartInfo(
    AppId AppId,
    AppVersion AppVersion,
    ApplicationPackageId PackageId,
    Dictionary<AppId, AppVersion> ComponentVersion
);
