/*
 * Turns a raw Log of an HTTP call into a DiagnosticLog entry for display. Messages of type
 * "flowscript-client-http" are read as ScriptHttpTraceLog, which carries its own source. Every
 * other message is read as ScriptHttpLog and attributed to "External". Each success has General,
 * Request and Response sections. A null result or any exception gives a Break entry marked Fail
 * instead of propagating.
 */
using System.Text;
using System.Text.Json;
using Client.Core;
using Client.Core.Logging;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Engine.Logging;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

internal static class DiagnosticHttpLogParser
{
    private const string Unknown = "UNKNOWN";

    public static DiagnosticLog Parse(Log log)
    {
        var time = log.Time;
        // The message type alone decides which JSON shape is expected; a trace message is never
        // retried as the plain shape.
        if (log.MessageType == "flowscript-client-http")
        {
            try
            {
                var deserializeLog =
                    JsonSerializer.Deserialize(log.Message, ClientCoreJsonContext.Default.ScriptHttpTraceLog);
                // Deserialize returns null when the JSON text is the literal null, so this case
                // has no exception to report and gets no sections.
                if (deserializeLog == null)
                {
                    return new DiagnosticLog(time, DiagnosticLogType.Break, "FAILED TO PARSE CLIENT HTTP CALL", Unknown,
                        DiagnosticResult.Fail, []);
                }

                var sections = GetHttpSections(log, deserializeLog);
                return new DiagnosticLog(time, DiagnosticLogType.Http, GetHttpValue(deserializeLog.Log),
                    deserializeLog.Source,
                    GetSuccessType(deserializeLog.Log.Response.StatusCode), sections);
            }
            catch (Exception e)
            {
                // Malformed JSON, and any other exception raised while building the entry, ends up
                // here. The exception message is kept as an "ERROR MESSAGE" section.
                return new DiagnosticLog(time, DiagnosticLogType.Break, "FAILED TO PARSE CLIENT HTTP CALL", Unknown,
                    DiagnosticResult.Fail,
                    [new LogSection("ERROR MESSAGE", e.Message)]);
            }
        }

        try
        {
            var deserializeLog = JsonSerializer.Deserialize(log.Message, ClientCoreJsonContext.Default.ScriptHttpLog);
            if (deserializeLog == null)
            {
                return new DiagnosticLog(time, DiagnosticLogType.Break, "FAILED TO PARSE REST CONNECTOR HTTP CALL", Unknown,
                    DiagnosticResult.Fail, []);
            }

            var sections = GetHttpSections(log, deserializeLog);
            // Plain HTTP logs carry no source, so the entry's source is fixed to "External" while
            // their General section says "Agent".
            return new DiagnosticLog(time, DiagnosticLogType.Http, GetHttpValue(deserializeLog), "External",
                GetSuccessType(deserializeLog.Response.StatusCode), sections);
        }
        catch (Exception e)
        {
            return new DiagnosticLog(time, DiagnosticLogType.Break, "FAILED TO PARSE REST CONNECTOR HTTP CALL", Unknown,
                DiagnosticResult.Fail,
                [new LogSection("ERROR MESSAGE", e.Message)]);
        }
    }

    private static string GetHttpValue(ScriptHttpLog log) =>
        $"Method {log.Request.Method} - Response Code {log.Response.StatusCode} {log.Response.ReasonPhrase}";

    /// <summary>
    /// 4xx and 5xx codes count as Fail and 2xx as Success; anything else, such as 302 or 101, is
    /// Unknown.
    /// </summary>
    private static DiagnosticResult GetSuccessType(int statusCode) =>
        statusCode is >= 400 and < 600
            ? DiagnosticResult.Fail
            : statusCode is >= 200 and < 300
                ? DiagnosticResult.Success
                : DiagnosticResult.Unknown;

    private static List<LogSection> GetHttpSections(Log log, ScriptHttpLog httpLog) =>
    [
        new("General",
            $"Origin: {log.MessageType}{Environment.NewLine}Duration: {httpLog.Duration}{Environment.NewLine}Source: Agent"),
        new("Request", GetRequestBody(httpLog.Request)),
        new("Response", GetResponseBody(httpLog.Response)),
    ];

    private static List<LogSection> GetHttpSections(Log log, ScriptHttpTraceLog scriptLog) =>
    [
        new("General",
            $"Origin: {log.MessageType}{Environment.NewLine}Duration: {scriptLog.Log.Duration}{Environment.NewLine}Source: {scriptLog.Source}"),
        new("Request", GetRequestBody(scriptLog.Log.Request)),
        new("Response", GetResponseBody(scriptLog.Log.Response)),
    ];

    private static string GetResponseBody(ScriptHttpTraceResponseLog response)
    {
        var sb = new StringBuilder();

        sb.AppendLine($"Status: {response.StatusCode}");
        sb.AppendLine($"Received: {response.TimeReceived}");
        sb.AppendLine($"Headers: {GetHeaderText(response.Headers)}");
        sb.AppendLine($"Body: {response.Body}");
        return sb.ToString();
    }

    /// <summary>
    /// An empty list prints "-". Otherwise the text starts with a newline, so each header sits on
    /// its own tab-indented line after "Headers: ". For example, Accept with values a and b becomes
    /// a line reading "Accept:a," followed by a line reading "b".
    /// </summary>
    private static string GetHeaderText(List<KeyValuePair<string, List<string>>> headers)
    {
        if (headers.Count == 0)
        {
            return "-";
        }

        var sb = new StringBuilder();
        sb.AppendLine();
        foreach (var (key, value) in headers)
        {
            sb.AppendLine("\t" + key + ":" + string.Join("," + Environment.NewLine, value));
        }

        return sb.ToString();
    }

    private static string GetRequestBody(ScriptHttpTraceRequestLog request)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Type: {request.Method}");
        sb.AppendLine($"Url: {request.Url}");
        sb.AppendLine($"Sent: {request.TimeSent}");
        sb.AppendLine($"Headers: {GetHeaderText(request.Headers)}");
        sb.AppendLine($"Body: {request.Body}");
        return sb.ToString();
    }
}
