/*
 * Workflow entity with an int Id, a Guid WorkflowId, a name and an output variable name.
 */
using System;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Workflow : Entity<int>
    {
        public virtual Guid WorkflowId { get; set; }
        public virtual string OutputVariable { get; set; }
        public virtual string Name { get; set; }
    }
}
