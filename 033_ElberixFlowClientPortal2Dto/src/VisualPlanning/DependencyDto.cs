/*
 * Abstract dependency from a predecessor id to a successor id, with a string type.
 */
namespace Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

public abstract class DependencyDto
{
    public string Id { get; set; }
    public string PredecessorId { get; set; }
    public string SuccessorId { get; set; }
    public string Type { get; set; }
}
