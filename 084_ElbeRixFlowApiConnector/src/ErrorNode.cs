/*
 * Tree node that stands in for an error during metadata browsing; its display name carries the
 * text shown.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
  [DataContract(Namespace = ApiConnectorBase.CurrentNamespace, IsReference = true)]
  public class ErrorNode : ApiTreeNode
  {
    /// <summary>
    /// Fixed identifier that every error node shares, so it can be told apart from real nodes.
    /// </summary>
    public const string ErrorNodeIdentifier = "errorNode82B38BC9-0FF6-4F7E-8075-958227C20877";

    public ErrorNode(string displayName)
      : base(ErrorNodeIdentifier, displayName)
    {}
  }
}
