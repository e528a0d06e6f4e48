/*
 * Sub-task view model whose SubTaskType is always the fixed string "checkList"; its Errands list
 * of check-list items starts empty in the constructor.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class CheckListSubTaskControl : SubTaskControl
    {
        public override string SubTaskType => "checkList";

        public List<WebCheckListSubTaskItem> Errands { get; set; }

        public CheckListSubTaskControl()
        {
            this.Errands = new List<WebCheckListSubTaskItem>();
        }
    }
}
