using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Logging;

/// <summary>
/// The Notepad window titles the notepad logger writes to: one per level where set, All for
/// every line.
/// </summary>
public class NotepadLogLevelTarget
{
    public string All { get; set; }
    public string Trace { get; set; }
    public string Debug { get; set; }
    public string Information { get; set; }
    public string Warning { get; set; }
    public string Error { get; set; }
    public string Critical { get; set; }

    public string GetTargetWindow(LogLevel logLevel)
    {
        var target = logLevel switch
        {
            LogLevel.Trace => Trace,
            LogLevel.Debug => Debug,
            LogLevel.Information => Information,
            LogLevel.Warning => Warning,
            LogLevel.Error => Error,
            LogLevel.Critical => Critical,
            _ => null
        };
        return string.IsNullOrEmpty(target) ? All : target;
    }
}
