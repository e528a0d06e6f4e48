using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt
{
    /// <summary>
    /// Object is used as a serialized root json output of "Tasks" structure
    /// </summary>
    public class GanttTasksDto
    {
        /// <summary>
        /// The full source row, with Gantt fields set next to it instead of mapped into it.
        /// </summary>
        public RowDto TaskData { get; set; }
        public string GanttTaskParentId { get; set; }
        public bool Expanded { get; set; }
        /// <summary>
        /// A single string rather than a list, unlike ResourceIds.
        /// </summary>
        public string Predecessors { get; set; }
        public List<string> ResourceIds { get; set; }
        public string Icon { get; set; }
    }
}
