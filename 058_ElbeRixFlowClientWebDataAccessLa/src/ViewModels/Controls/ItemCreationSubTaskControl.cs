/*
 * Sub-task view model of type "itemCreation" carrying new-item text, a completion flag, a workflow
 * version Guid and a list of created items; unlike the check-list variant, Errands is not
 * initialised and starts null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class ItemCreationSubTaskControl : SubTaskControl
    {
        public override string SubTaskType => "itemCreation";

        public string NewText { get; set; }
        public bool IsComplete { get; set; }
        public Guid WorkflowVersion { get; set; }

        public List<WebItemCreationSubTaskItem> Errands { get; set; }
    }
}
