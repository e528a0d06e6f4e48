/*
 * Result of GanttService.Get: the kept tasks and only the resources those tasks are assigned.
 */
using Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Gantt.Model
{
    public class GanttData
    {
        public List<GanttTasksDto> tasks { get; set; }

        public List<ResourceDto> resources { get; set; }
    }
}
