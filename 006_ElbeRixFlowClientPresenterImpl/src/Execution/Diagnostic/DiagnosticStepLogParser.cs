/*
 * Builds a StepEntry DiagnosticLog straight from a raw log, with no parsing, so it cannot fail and
 * always reports Success. MessageType and Message go where the script parser puts the script
 * message and its source.
 */
using System;
using Client.Core;
using Client.Core.Logging;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Engine.Logging;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public static class DiagnosticStepLogParser
{
    public static DiagnosticLog Parse(Log log)
    {
        // For MessageType "Step" and Message "Login", the section reads "Type: Step", then "Step
        // name: Login" on the next line.
        return new DiagnosticLog(
            log.Time,
            DiagnosticLogType.StepEntry,
            log.MessageType,
            log.Message,
            DiagnosticResult.Success,
            [
                new LogSection(
                    Name: "General",
                    Value: $"Type: {log.MessageType}{Environment.NewLine}Step name: {log.Message}"
                )
            ]
        );
    }
}
