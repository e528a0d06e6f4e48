namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	public partial class DefineOperations
	{
	}
}
