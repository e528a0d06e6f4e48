/*
 * Links a workflow id to an output variable and name, with an integer record id.
 */
using System;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class WorkflowDto
    {
        public int Id { get; set; }
        public Guid WorkflowId { get; set; }
        public string OutputVariable { get; set; }
        public string Name { get; set; }
    }
}
