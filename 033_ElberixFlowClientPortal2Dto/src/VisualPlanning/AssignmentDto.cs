/*
 * Abstract assignment linking a resource id to a task id with a decimal supply consumption.
 */
namespace Elberix.Flow.Client.Portal2.Dto.VisualPlanning
{
    public abstract class AssignmentDto
    {
        public string Id { get; set; }
        public string ResourceId { get; set; }
        public decimal SupplyConsumption { get; set; }
        public string TaskId { get; set; }
    }
}
