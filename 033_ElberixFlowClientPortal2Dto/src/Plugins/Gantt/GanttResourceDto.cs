/*
 * Gantt resource type with exactly the fields of ResourceDto.
 */
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;

public class GanttResourceDto : ResourceDto
{
        
}
