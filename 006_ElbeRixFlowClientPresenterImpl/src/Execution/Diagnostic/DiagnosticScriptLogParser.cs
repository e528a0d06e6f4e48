/*
 * Turns a log entry whose Message holds a JSON ScriptLog into a DiagnosticLog of type Log. It
 * deserializes with the ClientCoreJsonContext metadata. On success it copies the script's message
 * and source and adds one "General" section. A null result or any exception instead produces a
 * Failure entry titled "FAILED TO PARSE USER LOG" with source "UNKNOWN". Every path keeps the
 * original log time.
 */
using System;
using System.Text.Json;
using Client.Core;
using Client.Core.Logging;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Engine.Logging;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

internal static class DiagnosticScriptLogParser
{
    public static DiagnosticLog Parse(Log log)
    {
        try
        {
            ScriptLog? scriptLog = JsonSerializer.Deserialize(log.Message, ClientCoreJsonContext.Default.ScriptLog);
            // The JSON text null deserializes to null without throwing, so this branch catches
            // that case and returns a failure with no sections.
            if (scriptLog is null)
            {
                return new DiagnosticLog(
                    log.Time,
                    DiagnosticLogType.Log,
                    "FAILED TO PARSE USER LOG",
                    "UNKNOWN",
                    DiagnosticResult.Failure,
                    []
                );
            }

            // With MessageType "Info", message "done" and source "main", the section reads "Type:
            // Info", "Message: done", "Script: main", each on its own line joined by
            // Environment.NewLine.
            return new DiagnosticLog(
                log.Time,
                DiagnosticLogType.Log,
                scriptLog.Message,
                scriptLog.Source,
                DiagnosticResult.Success,
                [
                    new LogSection(
                        Name: "General",
                        Value: $"Type: {log.MessageType}{Environment.NewLine}Message: {scriptLog.Message}{Environment.NewLine}Script: {scriptLog.Source}"
                    )
                ]
            );
        }
        catch (Exception e)
        {
            // Malformed JSON, or a null Message rejected by the serializer, lands here, and the
            // exception text becomes the only section.
            return new DiagnosticLog(
                log.Time,
                DiagnosticLogType.Log,
                "FAILED TO PARSE USER LOG",
                "UNKNOWN",
                DiagnosticResult.Failure,
                [
                    new LogSection(
                        Name: "ERROR MESSAGE",
                        Value: e.Message
                    )
                ]
            );
        }
    }
}
