/*
 * Gantt dependency type with exactly the fields of DependencyDto.
 */
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt
{
    public class GanttDependencyDto : DependencyDto
    {
    }
}
