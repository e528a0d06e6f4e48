/*
 * References a workflow by Guid id and name, and says whether it is a machine workflow.
 */
using System;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class Workflow
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsMachineWorkflow { get; set; }
    }
}
