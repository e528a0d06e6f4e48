/*
 * Portal workflow templates: data source, CRUD, or data source with paging and filtering.
 */
namespace Elberix.Flow.Communication.DC.Portal
{
    public enum SharedPortalWorkflowTemplate
    {
        DataSource,
        Crud,
        DataSourceWithPagingAndFiltering
    }
}
