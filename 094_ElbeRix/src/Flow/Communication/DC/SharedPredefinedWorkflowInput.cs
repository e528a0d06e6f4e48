/*
 * Predefined input kinds for a workflow; Empty is value 0.
 */
namespace ElbeRix.Flow.Communication.DC
{
	public enum SharedPredefinedWorkflowInput
	{
		Empty,
		DataSourceWithPagingAndFiltering,
		DataSource,
		VisualPlanning
	}
}
