/*
 * Sub-task view model with the fixed type "verb", carrying whether it may run, whether it is
 * complete, and a workflow version Guid.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class VerbSubTaskControl : SubTaskControl
    {
        public bool CanRunSubTask { get; set; }
        public bool IsComplete { get; set; }
        public Guid WorkflowVersion { get; set; }

        public override string SubTaskType => "verb";
    }
}
