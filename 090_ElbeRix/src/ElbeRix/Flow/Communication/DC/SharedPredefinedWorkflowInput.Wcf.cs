/*
 * Predefined workflow inputs; Empty is the zero value and so the default.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedPredefinedWorkflowInput
    {
        Empty,
        DataSourceWithPagingAndFiltering,
        DataSource,
        VisualPlanning
    }
}
