using ElbeRix.Framework;

namespace Elberix.Flow.Studio.Launcher;

/// <summary>
/// A studio launch waiting for the studio to register: a server and workflow asked for by a start,
/// then the login and sitting key of the log-in.
/// </summary>
internal class PendingSession
{
    public string? ServerUrl { get; set; }
    public string? Login { get; set; }
    public Guid? SittingKey { get; set; }
    public NcAssemblyVersion? ServerVersion { get; set; }
    public Guid? WorkflowId { get; set; }
}
