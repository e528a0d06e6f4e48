/*
 * An environment entity with a name, a workflow path and its EnvironmentLanguages rows.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class Environments : Entity<int>
    {
        public virtual string Name { get; set; }
        public virtual string WorkflowPath { get; set; }

        public virtual IList<EnvironmentLanguages> Languages { get; set; }
    }
}
