/*
 * Navigation flags for an execution (forward, back, completed, on hold) plus a linked workflow
 * identity string; WebExecutionState extends it.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebNavigation
    {
        public bool CanMoveForward { get; set; }
        public bool CanMoveBack { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsOnHold { get; set; }
        public string LinkedWorkflowIdentity { get; set; }
    }
}
