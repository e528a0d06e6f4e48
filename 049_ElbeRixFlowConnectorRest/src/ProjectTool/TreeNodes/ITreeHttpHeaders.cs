using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    /// <summary>
    /// Gives a tree node read-only access to the header groups it carries.
    /// </summary>
    public interface ITreeHttpHeaders
    {
        IHttpHeaders HttpHeaders { get; }
    }
}
