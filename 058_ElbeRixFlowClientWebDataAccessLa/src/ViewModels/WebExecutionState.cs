/*
 * Execution state for one job, adding to the navigation flags the active step, newly added pinned
 * and history steps, ids of removed steps, the oldest reachable history step id and a cancel flag.
 * All four change lists start empty, so a state with no changes carries empty lists rather than
 * null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebExecutionState: WebNavigation
    {
        public string JobIdentity { get; set; }
        public WebActiveStep ActiveStep { get; set; }
        public List<WebPinnedStep> NewPinnedSteps { get; set; } = new List<WebPinnedStep>();
        public List<WebHistoryStep> NewHistorySteps { get; set; } = new List<WebHistoryStep>();
        public List<string> RemovedHistoryStepIds { get; set; } = new List<string>();
        public List<string> RemovedPinnedStepIds { get; set; } = new List<string>();
        public string OldestReachableHistoryStepId { get; set; }
        public bool CanCancel { get; set; }
    }
}
