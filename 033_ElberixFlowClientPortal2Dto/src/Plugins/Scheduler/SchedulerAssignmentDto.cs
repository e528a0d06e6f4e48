/*
 * Scheduler assignment type with exactly the fields of AssignmentDto.
 */
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

public class SchedulerAssignmentDto : AssignmentDto
{
}
