/*
 * Wrapper around a list of check-list items; the constructor starts the list empty, so items can
 * be added without a null check.
 */
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebCheckListSubTaskItemCollection
    {
        public List<WebCheckListSubTaskItem> Items { get; set; }

        public WebCheckListSubTaskItemCollection()
        {
            Items = new List<WebCheckListSubTaskItem>();
        }
    }
}
