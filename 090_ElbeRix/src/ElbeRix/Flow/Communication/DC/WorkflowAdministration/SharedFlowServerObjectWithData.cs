/*
 * A server object paired with its data as a string.
 */
namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerObjectWithData
  {
    public SharedFlowServerObject SharedFlowServerObject { get; set; }

    public string Data { get; set; }
  }
}
