/*
 * Contract for turning a data source result into tree nodes. The stack service depends on it
 * through the container.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.Services
{
    using System.Collections.Generic;
    using Model;
    using Portal.DTO.DataSource;
    using Requests;

    public interface IGenericTreeService
    {
        IEnumerable<NodeViewModel> GetNodes(GenericTreeRequest genericTreeRequest, DataSourceExecutionResultDto dataSourceExecutionResultDto);
    }
}
