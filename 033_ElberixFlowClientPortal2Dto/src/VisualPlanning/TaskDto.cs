/*
 * Abstract planning task with a string id and parent id, an order, optional start and end, text
 * fields, a decimal percent complete, an optional summary flag, resource ids and a color.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.VisualPlanning
{
    public abstract class TaskDto
    {
        public string Id { get; set; }
        public int OrderId { get; set; }
        public string ParentId { get; set; }
        /// <summary>
        /// Nullable, so a task may lack a start or end date.
        /// </summary>
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public decimal PercentComplete { get; set; }
        public bool? Summary { get; set; }
        public bool Expanded { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<string> ResourceIds { get; set; }
        public string TaskColor { get; set; }
    }
}
