/*
 * Wrapper for item-creation entries plus a NewText string; Items starts as an empty list while
 * NewText starts null.
 */
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebItemCreationSubTaskItemCollection
    {
        public List<WebItemCreationSubTaskItem> Items { get; set; }
        public string NewText { get; set; }

        public WebItemCreationSubTaskItemCollection()
        {
            Items = new List<WebItemCreationSubTaskItem>();
        }
    }
}
