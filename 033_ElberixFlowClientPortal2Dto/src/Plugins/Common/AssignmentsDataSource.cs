/*
 * Names the columns that hold the assignment id, resource id, supply consumption and task id.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Common;

public class AssignmentsDataSource
{
    public string AssignmentIdColumnName { get; set; }
    public string ResourceIdColumnName { get; set; }
    public string SupplyConsumptionColumnName { get; set; }
    public string TaskIdColumnName { get; set; }
}
