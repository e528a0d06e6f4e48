#!/usr/bin/env bash
# Builds the net48 tests and runs them under Mono with xunit's console runner.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -v q -nologo -clp:ErrorsOnly
dotnet build ../../stubs/FlowServer -v q -nologo -clp:ErrorsOnly
dotnet build ../../stubs/FlowHome -v q -nologo -clp:ErrorsOnly
dotnet build ../../stubs/FlowStorageServices -v q -nologo -clp:ErrorsOnly
# the portal web app (123) that PortalHostTests starts under Mono's ASP.NET
dotnet build ../../123_ElbeRixPortalWeb -v q -nologo -clp:ErrorsOnly
# the exporter tool (013) that the installer's upgrade test runs as a process
dotnet build ../../013_ElbeRixFlowServerExporterTool -v q -nologo -clp:ErrorsOnly
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
# the Windows Forms tests need a display: Xvfb; one test class at a time, as libgdiplus (its text drawing through
# pango) is not safe across threads and crashed the runner natively when forms tests ran side by side
# MONO_IOMAP=all: the installer (060) writes Windows paths (backslashes) to its files
# Three processes: the log test reads log4net's section from the tests' configuration, and the portal database's tests
# read theirs from it too, but System.Web's configuration (the portal's web tests) takes it over for the rest of a process
portal="-class Net48.Tests.PortalTests -class Net48.Tests.PluginTests -class Net48.Tests.PortalWebTests"
for set in "-class Net48.Tests.LogTests" "$portal" "${portal//-class/-noclass} -noclass Net48.Tests.LogTests -noclass Net48.Tests.LauncherTests -noclass Net48.Tests.TaskConfigurationHostTests"; do
  MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Debug/net48/Net48.Tests.dll $set -parallel none
done
# the task configuration host (080) leaves Mono's named-pipe listener waiting: unloading the test domain aborts it (and
# closing it earlier throws on its listener thread), so its tests run in the runner's own domain; at the runner's exit
# Mono at times aborts on that listener after the results are written, so there the results decide
results=$(mktemp)
MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Debug/net48/Net48.Tests.dll -class Net48.Tests.TaskConfigurationHostTests -noappdomain -xml "$results" \
  || grep -q ' failed="0" skipped="0" time="[^"]*" errors="0"' "$results"
# the studio launcher (054) keeps its studios under backslash paths (ElbeRix\Studio), which Mono takes as such with
# MONO_IOMAP=all; one runner each, as after a refused log-in Mono's ConfigurationManager lost the test's appSettings;
# Mono at times aborts on the launcher's named-pipe listener when it unloads the test domain, after the test has
# finished and before the summary, so there the runner's output decides
for test in StartsAndShowsItsLoginForm AnEmptyUserNameIsCaughtByTheForm AWrongPasswordIsRefused LogsInThenInstallsTheNewestStudioAndStartsIt; do
  MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Debug/net48/Net48.Tests.dll -method "Net48.Tests.LauncherTests.$test" | tee "$results" \
    || { grep -q '^  Finished: *Net48.Tests' "$results" && ! grep -q '\[FAIL\]' "$results"; }
done
