/*
 * Pairs a packed connector task with its separately packed arguments.
 */
namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedAdHocConnectorTask
  {
    public PackedContent PackedConnectorTask { get; set; }
    public PackedContent PackedArguments { get; set; }
  }
}
