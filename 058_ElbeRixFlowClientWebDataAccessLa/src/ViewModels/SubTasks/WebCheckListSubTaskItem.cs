/*
 * Check-list item that adds an icon string, an item id and a completion flag to the base sub-task
 * item.
 */
using System;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebCheckListSubTaskItem : WebSubTaskItem
    {
        public String IconString { get; set; }
        public String ItemId { get; set; }
        public bool IsCompleted { get; set; }
    }
}
